// Stand-in for the Unity engine (not Unity's code): the object registry, the messages, Destroy, Instantiate and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.AI;

namespace UnityEngine
{
    internal static class Runtime
    {
        // Every GameObject and component not yet destroyed, oldest first (scene and prefabs alike).
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<string> log = new List<string>();
        internal static readonly List<Exception> exceptions = new List<Exception>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static readonly Dictionary<Type, List<FieldInfo>> serializedFields = new Dictionary<Type, List<FieldInfo>>();

        internal static void Write(string line)
        {
            log.Add(line);
            Console.WriteLine(line);
        }

        // A game message threw: logged as Unity does, kept for Host.Exceptions, and the frame goes on.
        internal static void Report(Exception e)
        {
            exceptions.Add(e);
            Debug.LogException(e);
        }

        // Seen by Find*: active in the running scene, or (includeInactive) anywhere in the running scene.
        internal static bool IsFound(GameObject go, bool includeInactive)
        {
            if (!includeInactive || go.destroyed || go.dying)
            {
                return go.activeInHierarchy;
            }
            return !go.transform.root.gameObject.isPrefab;
        }

        internal static void RemoveReference<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0)
            {
                list.RemoveAt(i);
            }
        }

        // The most derived method of that name (any access, inherited too); trigger messages take the other Collider.
        private static MethodInfo FindMessage(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!messages.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo>();
                messages[type] = byName;
            }
            MethodInfo found;
            if (byName.TryGetValue(name, out found))
            {
                return found;
            }
            Type[] args = name.StartsWith("OnTrigger") ? new[] { typeof(Collider) } : Type.EmptyTypes;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethod(name, flags, null, args, null);
            }
            byName[name] = found;
            return found;
        }

        // An IEnumerator returned by the message (e.g. "IEnumerator Start()") runs as a coroutine.
        internal static void Send(Object target, string name, object arg = null)
        {
            MethodInfo m = FindMessage(target.GetType(), name);
            if (m == null)
            {
                return;
            }
            try
            {
                IEnumerator routine = m.Invoke(target, arg == null ? null : new[] { arg }) as IEnumerator;
                MonoBehaviour mb = target as MonoBehaviour;
                // Any message that returns an IEnumerator is started as a coroutine here, Update
                // included, although Unity never runs Update as a coroutine.
                if (routine != null && mb != null)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
            }
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.m_GameObject = go;
            go.components.Add(c);
            components.Add(c);
            Sync(c);
        }

        // Brings one component's messages up to date with its object's active state and its enabled flag:
        // Awake once when first active, then OnEnable/OnDisable as "enabled and active" changes.
        internal static void Sync(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (!c.gameObject.activeInHierarchy)
            {
                if (mb != null)
                {
                    mb.StopAllCoroutines();
                }
                if (c.live)
                {
                    c.live = false;
                    Send(c, "OnDisable");
                }
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
                if (c.destroyed || !c.gameObject.activeInHierarchy)
                {
                    return;
                }
            }
            Behaviour b = c as Behaviour;
            bool enabled = b == null || b.enabled;
            if (enabled && !c.live)
            {
                c.live = true;
                Send(c, "OnEnable");
            }
            else if (!enabled && c.live)
            {
                c.live = false;
                Send(c, "OnDisable");
            }
        }

        // After an object's active state or parent changed: each component of the object, then its children.
        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Sync(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        private static void SendToAll(string name, Func<Component, bool> when)
        {
            foreach (Component c in components.ToArray())
            {
                if (!c.destroyed && when(c))
                {
                    Send(c, name);
                }
            }
        }

        internal static void Quit() { SendToAll("OnApplicationQuit", c => c.awoken && c.gameObject.activeInHierarchy); }

        internal static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            ProcessDestroys();
            StepSceneLoads();
            // Start before the first Update; objects made by a Start get theirs in the same pass.
            for (bool any = true; any; )
            {
                any = false;
                foreach (Component c in components.ToArray())
                {
                    if (c.live && !c.started && !c.destroyed)
                    {
                        c.started = true;
                        any = true;
                        Send(c, "Start");
                    }
                }
            }
            SendToAll("Update", c => c.live && c.started);
            // Physics steps once per frame here, after Update and with the frame's delta; Unity
            // runs FixedUpdate and its physics step at a fixed timestep, before Update.
            Rigidbody.Step(Time.deltaTime);
            NavMeshAgent.Step(Time.deltaTime);
            Host.RaiseFrameUpdated(Time.deltaTime, Time.unscaledDeltaTime);
            SendToAll("LateUpdate", c => c.live && c.started);
            // OnGUI is sent once per frame here; Unity calls it once per GUI event, such as layout
            // and repaint, so usually several times a frame.
            SendToAll("OnGUI", c => c.live && c.started);
            GUI.click = null;
            Physics.UpdateTriggers();
            // Coroutines are stepped here, after LateUpdate and OnGUI; in Unity, coroutines
            // waiting on yield null resume after Update and before LateUpdate.
            Coroutine.StepAll();
            ProcessDestroys();
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj != null && pendingDestroy.FindIndex(x => ReferenceEquals(x, obj)) < 0)
            {
                pendingDestroy.Add(obj);
            }
        }

        internal static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o);
                }
            }
            objects.RemoveAll(go => go.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        // A GameObject: OnDisable then OnDestroy across its tree, then the tree is gone. A component: the same for it alone.
        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                DestroyTrees(new List<GameObject> { go });
            }
            else if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + c.name + "'. Destroy the GameObject instead.");
                    return;
                }
                if (c is MonoBehaviour)
                {
                    ((MonoBehaviour)c).StopAllCoroutines();
                }
                if (c.live)
                {
                    c.live = false;
                    Send(c, "OnDisable");
                }
                if (c.awoken)
                {
                    Send(c, "OnDestroy");
                }
                c.destroyed = true;
                RemoveReference(c.gameObject.components, c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children)
            {
                CollectTree(child.gameObject, tree);
            }
        }

        // OnDisable across all the trees, then OnDestroy across them, and only then are they gone: objects being
        // destroyed together still answer (not null) while their fellows' OnDestroy runs.
        private static void DestroyTrees(List<GameObject> roots)
        {
            roots = roots.FindAll(r => !r.dying && !r.destroyed);
            List<GameObject> tree = new List<GameObject>();
            foreach (GameObject r in roots)
            {
                r.dying = true;
                CollectTree(r, tree);
            }
            foreach (GameObject r in roots)
            {
                Refresh(r);
            }
            foreach (GameObject g in tree)
            {
                foreach (Component part in g.components.ToArray())
                {
                    if (part.awoken && !part.destroyed)
                    {
                        Send(part, "OnDestroy");
                    }
                }
            }
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component part in g.components)
                {
                    part.destroyed = true;
                }
            }
            foreach (GameObject r in roots)
            {
                r.transform.Attach(null);
            }
        }

        // Destroys the roots of the running scene (all: every object, prefabs too, and
        // what their OnDestroy made).
        internal static void DestroyRoots(bool all)
        {
            for (int pass = 0; pass < (all ? 3 : 1); pass++)
            {
                DestroyTrees(objects.FindAll(go => !go.destroyed && go.transform.parent == null
                    && (all || !go.isPrefab)));
                objects.RemoveAll(g => g.destroyed);
                components.RemoveAll(x => x.destroyed);
            }
            if (all)
            {
                foreach (GameObject go in objects)
                {
                    go.destroyed = true;
                }
                foreach (Component c in components)
                {
                    c.destroyed = true;
                }
            }
        }

        internal static void Clear()
        {
            pendingDestroy.Clear();
            objects.Clear();
            components.Clear();
            prefabs.Clear();
            log.Clear();
            exceptions.Clear();
        }

        internal static GameObject KeepAsPrefab(GameObject go)
        {
            go.isPrefab = true;
            go.transform.Attach(null);
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components)
                {
                    c.live = false;
                    if (c is MonoBehaviour)
                    {
                        ((MonoBehaviour)c).StopAllCoroutines();
                    }
                }
            }
            prefabs[go.name] = go;
            return go;
        }

        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string activeScene = "";
        private static readonly List<KeyValuePair<AsyncOperation, string>> sceneLoads = new List<KeyValuePair<AsyncOperation, string>>();

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            sceneLoads.Add(new KeyValuePair<AsyncOperation, string>(op, name));
            return op;
        }

        // Progress 0.3, 0.6, 0.9 over three frames, then the switch on the next frame.
        private static void StepSceneLoads()
        {
            foreach (KeyValuePair<AsyncOperation, string> load in sceneLoads.ToArray())
            {
                AsyncOperation op = load.Key;
                if (op.progress < 0.9f)
                {
                    op.progress = Math.Min(0.9f, op.progress + 0.3f);
                }
                else if (op.allowSceneActivation)
                {
                    sceneLoads.Remove(load);
                    LoadScene(load.Value);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
        }

        internal static void LoadScene(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                // An unknown name throws here, and a known scene replaces the running one at once;
                // Unity's SceneManager.LoadScene only logs an error for an unknown scene and loads
                // a known one in the next frame.
                throw new ArgumentException("No scene registered under the name '" + name + "'.");
            }
            DestroyRoots(false);
            activeScene = name;
            build();
        }

        internal static void ResetScenes()
        {
            scenes.Clear();
            sceneLoads.Clear();
            activeScene = "";
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, bool hasPose, Vector3 position, Quaternion rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (source == null && original is Component)
            {
                source = ((Component)original).gameObject;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (source == null)
            {
                Object asset = original is ScriptableObject ? ScriptableObject.CreateInstance(original.GetType()) : (Object)New(original.GetType());
                CopyFields(original, asset, map, 0);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
            }
            Transform t = copy.transform;
            t.Attach(parent);
            if (hasPose)
            {
                t.position = position;
                t.rotation = rotation;
            }
            else if (parent == null || worldPositionStays)
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            copy.isPrefab = false;
            Refresh(copy);
            return (Object)map[original];
        }

        // Objects and components of the tree, made without messages (the root stays out of the scene until placed).
        private static GameObject CopyTree(GameObject source, GameObject parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name);
            if (parent == null)
            {
                go.isPrefab = true;
            }
            else
            {
                go.transform.Attach(parent.transform);
            }
            go.tag = source.tag;
            go.layer = source.layer;
            go.m_ActiveSelf = source.activeSelf;
            Transform st = source.transform;
            if (st is RectTransform)
            {
                CopyFields(st, MakeRectTransform(go), map, 0);
            }
            go.transform.m_LocalPosition = st.m_LocalPosition;
            go.transform.m_LocalRotation = st.m_LocalRotation;
            go.transform.m_LocalScale = st.m_LocalScale;
            map[source] = go;
            map[st] = go.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                    Attach(go, made);
                    map[c] = made;
                }
            }
            foreach (Transform child in st.children)
            {
                CopyTree(child.gameObject, go, map);
            }
            return go;
        }

        // Replaces a plain Transform by a RectTransform in place (pose, parent, children kept).
        internal static RectTransform MakeRectTransform(GameObject go)
        {
            Transform old = go.transform;
            RectTransform rt = old as RectTransform;
            if (rt != null)
            {
                return rt;
            }
            rt = new RectTransform();
            rt.m_GameObject = go;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                List<Transform> siblings = old.m_Parent.children;
                siblings[siblings.FindIndex(x => ReferenceEquals(x, old))] = rt;
            }
            foreach (Transform child in old.children)
            {
                child.m_Parent = rt;
                rt.children.Add(child);
            }
            go.components[go.components.FindIndex(x => ReferenceEquals(x, old))] = rt;
            components[components.FindIndex(x => ReferenceEquals(x, old))] = rt;
            go.m_Transform = rt;
            old.destroyed = true;
            return rt;
        }

        internal static object New(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        // Public or [SerializeField] instance fields, base classes' too, as Unity's serializer takes them.
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> list;
            if (serializedFields.TryGetValue(type, out list))
            {
                return list;
            }
            list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (!f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            serializedFields[type] = list;
            return list;
        }

        private static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer)
            {
                return false;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
            }
            Type element = ListElementType(t);
            if (element != null)
            {
                return ListElementType(element) == null && IsSerializable(element);
            }
            if (t.Assembly == typeof(Object).Assembly)
            {
                return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
            }
            return t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        // T when the type is List<T> or derives from it.
        internal static Type ListElementType(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    return t.GetGenericArguments()[0];
                }
            }
            return null;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
            }
        }

        // Unity objects are shared, or pointed at their copy when inside the copied tree; the rest is copied deeply.
        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            // A null field stays null in the copy, unlike Unity's serializer, which fills a null
            // field of a plain serializable class with a new empty instance.
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            if (value is Object)
            {
                object mapped;
                return map.TryGetValue(value, out mapped) ? mapped : value;
            }
            Type type = value.GetType();
            // Past depth 10 the same object is shared between the original and the copy, unlike
            // Unity, which stops serializing past its depth limit of 10 and warns about it.
            if (depth > 10 || (type.IsValueType && type.Assembly == typeof(Object).Assembly))
            {
                return value;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (ListElementType(type) != null)
            {
                IList copy = (IList)New(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            object made = type.IsValueType ? value : New(type);
            CopyFields(value, made, map, depth + 1);
            return made;
        }
    }
}
