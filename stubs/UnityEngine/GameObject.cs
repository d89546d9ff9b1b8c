// Stand-in for the Unity engine (not Unity's code): GameObject (hierarchy node holding components, tag, layer, active state).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        // On a root: the tree is out of the running scene (a prefab, or a copy being built).
        internal bool isPrefab;
        // Being destroyed: counts as inactive while OnDisable/OnDestroy run.
        internal bool dying;

        public GameObject() : this("New Game Object")
        {
        }

        // A new object is active, in the running scene, with a Transform at the origin.
        public GameObject(string name)
        {
            this.name = name;
            tag = "Untagged";
            Runtime.objects.Add(this);
            m_Transform = new Transform();
            Runtime.Attach(this, m_Transform);
        }

        /// <summary>
        /// Any string is taken as a tag here, unlike Unity, which throws when the tag is not
        /// defined in the project's tag list. Likewise any int is taken as a layer, where Unity
        /// logs an error for a value outside 0 to 31.
        /// </summary>
        public string tag { get; set; }
        public int layer { get; set; }
        public Transform transform { get { return m_Transform; } }
        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || dying || destroyed)
                {
                    return false;
                }
                Transform parent = m_Transform.parent;
                return parent != null ? parent.gameObject.activeInHierarchy : !isPrefab;
            }
        }

        // Active along the chain of parents, whether or not the tree is in the running scene (prefabs count).
        internal bool ActiveInTree
        {
            get
            {
                if (!m_ActiveSelf || dying || destroyed)
                {
                    return false;
                }
                Transform parent = m_Transform.parent;
                return parent == null || parent.gameObject.ActiveInTree;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf != value)
            {
                m_ActiveSelf = value;
                Runtime.Refresh(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // On an active object the new component gets Awake and OnEnable at once.
        public Component AddComponent(Type componentType)
        {
            if (typeof(RectTransform).IsAssignableFrom(componentType))
            {
                return Runtime.MakeRectTransform(this);
            }
            if (componentType == typeof(Transform))
            {
                return m_Transform;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Runtime.Attach(this, c);
            return c;
        }

        public T GetComponent<T>()
        {
            if (typeof(T) == typeof(RectTransform))
            {
                return (T)(object)Runtime.MakeRectTransform(this);
            }
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                return Runtime.MakeRectTransform(this);
            }
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        // Depth first, this object first; only objects active in their tree unless includeInactive.
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                if (t.gameObject.ActiveInTree)
                {
                    T c = t.gameObject.GetComponent<T>();
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return default(T);
        }

        private void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !ActiveInTree)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                {
                    found.Add((T)(object)c);
                }
            }
            foreach (Transform child in m_Transform.children)
            {
                child.gameObject.Collect(found, includeInactive);
            }
        }

        // By name, or by a path "Root/Child/..." from a root; active objects of the running scene only.
        public static GameObject Find(string name)
        {
            string[] path = name.TrimStart('/').Split('/');
            foreach (GameObject go in Runtime.objects)
            {
                if (!go.activeInHierarchy || go.name != path[0] || (path.Length > 1 && go.transform.parent != null))
                {
                    continue;
                }
                if (path.Length == 1)
                {
                    return go;
                }
                Transform t = go.transform.Find(string.Join("/", path, 1, path.Length - 1));
                if (t != null && t.gameObject.activeInHierarchy)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws for an
        /// undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Runtime.objects)
            {
                if (go.activeInHierarchy && go.tag == tag)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }
    }
}
