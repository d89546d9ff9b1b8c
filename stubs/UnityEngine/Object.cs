// Stand-in for the Unity engine (not Unity's code): Object, ScriptableObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int lastId;
        private readonly int id = ++lastId;
        private string m_Name = "";

        // Set once Destroy took effect: the object then compares equal to null.
        internal bool destroyed;

        public string name
        {
            get
            {
                Component c = this as Component;
                return (object)c != null && (object)c.gameObject != null ? c.gameObject.name : m_Name;
            }
            set
            {
                Component c = this as Component;
                if ((object)c != null && (object)c.gameObject != null)
                {
                    c.gameObject.name = value;
                }
                else
                {
                    m_Name = value;
                }
            }
        }

        /// <summary>
        /// Ids here count up from 1 in creation order, so they are never negative, whereas Unity
        /// gives objects created at runtime negative ids.
        /// </summary>
        public int GetInstanceID() { return id; }

        private static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            return (object)o == null && other != null ? false : this == o;
        }

        public override int GetHashCode() { return id; }

        public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

        // Takes effect at the end of the frame (or before the next frame when called between frames).
        public static void Destroy(Object obj) { Runtime.QueueDestroy(obj); }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Runtime.Instantiate(original, null, true, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Runtime.Instantiate(original, parent, false, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Runtime.Instantiate(original, parent, worldPositionStays, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Runtime.Instantiate(original, null, true, true, position, rotation);
        }

        // Components (T may be any class or interface) on active objects of the running scene, oldest first;
        // includeInactive adds the inactive ones of the running scene (prefabs are never found).
        public static T FindObjectOfType<T>()
        {
            T[] all = FindObjectsOfType<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }

        public static T[] FindObjectsOfType<T>() { return FindObjectsOfType<T>(false); }

        public static T[] FindObjectsOfType<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            foreach (Component c in Runtime.components)
            {
                if (c is T && !c.destroyed && Runtime.IsFound(c.gameObject, includeInactive))
                {
                    found.Add((T)(object)c);
                }
            }
            return found.ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        // Sends Awake and OnEnable if the class has them.
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Runtime.Send(so, "Awake");
            Runtime.Send(so, "OnEnable");
            return so;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool awoken;
        internal bool started;
        // Between OnEnable and OnDisable.
        internal bool live;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    Runtime.Sync(this);
                }
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && !destroyed && m_GameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        // Runs the routine at once up to its first yield; an inactive object cannot start one (logged, null returned).
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException("routine");
            }
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                c.Stop();
            }
            coroutines.Clear();
        }
    }
}
