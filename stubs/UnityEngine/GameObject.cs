// Stand-in for UnityEngine's GameObject, Component, Behaviour, Transform and RectTransform: a plain object
// tree with stored values (no layout engine). position is localPosition plus the parents' positions;
// a RectTransform's anchoredPosition is its localPosition's x and y.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;

        internal bool isActiveAndEnabled { get { return enabled && owner.activeInHierarchy; } }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform ownTransform;
        internal bool activeSelf_ = true;

        public GameObject(string name)
        {
            objectName = name;
            FrameDriver.objects.Add(this);
            AddComponentOfType(typeof(Transform));
        }

        public Transform transform { get { return ownTransform; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return activeSelf_; } }

        public bool activeInHierarchy
        {
            get { return activeSelf_ && (ownTransform.parentTransform == null || ownTransform.parentTransform.owner.activeInHierarchy); }
        }

        /// <summary>Deactivating stops the coroutines of every behaviour below, as in Unity.</summary>
        public void SetActive(bool value)
        {
            // Unlike Unity, deactivating sends no OnDisable to the behaviours below; only their
            // coroutines stop.
            activeSelf_ = value;
            if (!value) FrameDriver.StopCoroutinesBelow(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponentOfType(typeof(T));
        }

        // A Transform type replaces the object's transform (a UI object's RectTransform), keeping its place.
        internal Component AddComponentOfType(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            if (c is Transform t)
            {
                Transform old = ownTransform;
                ownTransform = t;
                if (old != null)
                {
                    components[components.IndexOf(old)] = t;
                    t.localPosition = old.localPosition;
                    t.localScale = old.localScale;
                    t.rot = old.rot;
                    t.parentTransform = old.parentTransform;
                    if (t.parentTransform != null) t.parentTransform.children[t.parentTransform.children.IndexOf(old)] = t;
                    t.children.AddRange(old.children);
                    foreach (Transform child in old.children) child.parentTransform = t;
                    old.destroyed = true;
                    return t;
                }
            }
            components.Add(c);
            if (c is MonoBehaviour b) FrameDriver.behaviours.Add(b);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found && !c.destroyed) return found;
            }
            return default(T);
        }

        /// <summary>Depth first through active objects, this one first.</summary>
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in ownTransform.children)
            {
                found = child.owner.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>Finds an active object by name.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject g in FrameDriver.objects)
            {
                // Only an exact name match counts; Unity's Find also accepts a slash-separated
                // path such as "Parent/Child", which matches nothing here.
                if (!g.destroyed && g.objectName == name && g.activeInHierarchy) return g;
            }
            return null;
        }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 local;
        internal Vector3 scale = new Vector3(1f, 1f, 1f);
        internal Quaternion rot = Quaternion.identity;
        internal Vector3 euler;

        public Vector3 localPosition { get { return local; } set { local = value; } }
        public Vector3 localScale { get { return scale; } set { scale = value; } }
        /// <summary>
        /// Returns the stored rotation as it is; unlike Unity, it is not combined with the parents'
        /// rotations.
        /// </summary>
        public Quaternion rotation { get { return rot; } }

        public Vector3 position
        {
            // Parents' rotation and scale are ignored: a child at local (1,0,0) under a parent at
            // (5,0,0) with scale 2 is at (6,0,0) here, while Unity would give (7,0,0).
            get { return parentTransform == null ? local : parentTransform.position + local; }
            set { local = parentTransform == null ? value : value - parentTransform.position; }
        }

        /// <summary>Setting the parent keeps the world position, as in Unity.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                SetParentKeepLocal(value);
                position = world;
            }
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            rot = rotation;
        }

        internal void SetParentKeepLocal(Transform value)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = value;
            if (value != null) value.children.Add(this);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return new Vector2(local.x, local.y); }
            set { local = new Vector3(value.x, value.y, local.z); }
        }

        public Vector2 sizeDelta { get; set; }
    }
}
