// Plain stand-in for the Unity engine, written for this game's scripts: objects, components and
// the scene's hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int count;
        internal readonly int id = ++count;
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>The copy is a root, active when the original's own flag is set.</summary>
        public static GameObject Instantiate(GameObject original)
        {
            return EngineLoop.Clone(original, null);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Instantiate(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>Takes effect at the end of the current step or frame, or after t seconds of game time.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            EngineLoop.Destroy(obj, t);
        }

        // No scene is ever unloaded here, so every object already lives for the whole run.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        /// <summary>The first component of that type on an active object.</summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (Component c in EngineLoop.components)
                if (type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy)
                    return c;
            return null;
        }

        // A destroyed object reads as null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null;
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs the routine to its first yield; the frame loop resumes it after each
        /// Update until it ends or its object goes.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                EngineLoop.routines.Add((this, routine));
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            EngineLoop.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)AddComponent(new T());
        }

        internal Component AddComponent(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            EngineLoop.components.Add(component);
            return component;
        }

        /// <summary>Matches subclasses too.</summary>
        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found)
                    return found;
            return default;
        }

        /// <summary>This object, then its active descendants.</summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.childCount; i++)
                if (transform.GetChild(i).gameObject.activeSelf)
                    found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
            return found;
        }

        /// <summary>This object, then its ancestors.</summary>
        public T GetComponentInParent<T>()
        {
            T found = GetComponent<T>();
            return found != null || transform.parent == null ? found : transform.parent.gameObject.GetComponentInParent<T>();
        }

        /// <summary>An active object by name; a path such as "Grid/Lvl 3/CheckPoints" starts at a
        /// root and walks its children.</summary>
        public static GameObject Find(string name)
        {
            int slash = name.IndexOf('/');
            string first = slash < 0 ? name : name.Substring(0, slash);
            foreach (GameObject o in EngineLoop.objects)
                if (o.name == first && (slash < 0 || o.transform.parent == null))
                {
                    GameObject found = slash < 0 ? o : o.transform.Find(name.Substring(slash + 1))?.gameObject;
                    if (found != null && found.activeInHierarchy)
                        return found;
                }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            GameObject[] found = FindGameObjectsWithTag(tag);
            return found.Length > 0 ? found[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineLoop.objects.FindAll(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }
    }

    /// <summary>Positions are world positions; a child does not move with its parent.</summary>
    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public Vector3 up => rotation * Vector3.up;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        /// <summary>A child by name, or a path of names through the children.</summary>
        public Transform Find(string n)
        {
            int slash = n.IndexOf('/');
            foreach (Transform child in children)
                if (child.name == (slash < 0 ? n : n.Substring(0, slash)))
                    return slash < 0 ? child : child.Find(n.Substring(slash + 1));
            return null;
        }
    }
}
