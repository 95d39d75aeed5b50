// Stand-in for the Unity engine: the frame runner (scenes, assets, messages, coroutines, cloning, destroys), the stand-in's own API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Runner
    {
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Rect rect, string text)> guiBoxes = new List<(Rect rect, string text)>();
        internal static readonly HashSet<(KeyCode key, int first, int last)> keys = new HashSet<(KeyCode key, int first, int last)>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string, bool), MethodInfo> messageCache = new Dictionary<(Type, string, bool), MethodInfo>();
        internal static bool creatingAssets;
        internal static bool building;
        private static string pendingLoad;
        private static AsyncOperation pendingOperation;

        public static string CurrentScene { get; private set; }

        public static int FrameCount { get; private set; }

        public static IReadOnlyList<GameObject> SceneObjects
        {
            // Gives a copy of the list, so callers may create or destroy objects while walking it.
            get { return sceneObjects.ToArray(); }
        }

        public static IReadOnlyList<(Rect rect, string text)> GuiBoxes
        {
            get { return guiBoxes.ToArray(); }
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void CreateAssets(Action build)
        {
            creatingAssets = true;
            try
            {
                build();
            }
            finally
            {
                creatingAssets = false;
            }
        }

        public static void LoadScene(string name)
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (go.transform.parent == null && !go.keepOnLoad)
                {
                    DestroyNow(go);
                }
            }
            CurrentScene = name;
            building = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in sceneObjects.ToArray())
            {
                WakeObject(go);
            }
        }

        internal static AsyncOperation ScheduleLoad(string name)
        {
            pendingLoad = name;
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        public static void PressKey(KeyCode key)
        {
            HoldKey(key, 1);
        }

        public static void HoldKey(KeyCode key, int frames)
        {
            keys.Add((key, FrameCount + 1, FrameCount + frames));
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                RunFrame();
            }
        }

        private static void RunFrame()
        {
            FrameCount++;
            // Time moves by the fixed deltaTime each frame, so after n frames Time.time is n/30,
            // unlike Unity's measured frame time.
            Time.time += Time.deltaTime;
            keys.RemoveWhere(k => k.last < FrameCount);

            foreach (MonoBehaviour b in Behaviours())
            {
                if (Runs(b) && !b.started)
                {
                    b.started = true;
                    Call(b, "Start", null, false);
                }
            }
            foreach (MonoBehaviour b in Behaviours())
            {
                if (Runs(b))
                {
                    if (!b.started)
                    {
                        b.started = true;
                        Call(b, "Start", null, false);
                    }
                    if (Runs(b))
                    {
                        Call(b, "Update", null, false);
                    }
                }
            }

            foreach (Coroutine co in coroutines.ToArray())
            {
                // As in Unity, a coroutine ends once its owner is destroyed or inactive; here it
                // is only marked done, and one that throws is ended and logged.
                if (!co.owner || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                }
                else if (co.startFrame < FrameCount && !co.Waiting)
                {
                    try
                    {
                        co.Step();
                    }
                    catch (Exception e)
                    {
                        co.done = true;
                        Debug.LogError(e);
                    }
                }
            }
            coroutines.RemoveAll(co => co.done);

            guiBoxes.Clear();
            foreach (MonoBehaviour b in Behaviours())
            {
                if (Runs(b))
                {
                    Call(b, "OnGUI", null, false);
                }
            }

            // Destroy requests from this frame, including ones made by OnDestroy during the flush,
            // are carried out only here, after OnGUI.
            FlushDestroys();

            // A scene load asked for during the frame happens after the destroys, and its
            // operation turns isDone at once; nothing loads in the background as in Unity.
            if (pendingLoad != null)
            {
                string name = pendingLoad;
                AsyncOperation op = pendingOperation;
                pendingLoad = null;
                pendingOperation = null;
                LoadScene(name);
                op.isDone = true;
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            pendingDestroys.Clear();
            coroutines.Clear();
            guiBoxes.Clear();
            keys.Clear();
            pendingLoad = null;
            pendingOperation = null;
            CurrentScene = null;
            FrameCount = 0;
            Time.time = 0f;
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> result = new List<MonoBehaviour>();
            foreach (GameObject go in sceneObjects)
            {
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour)
                    {
                        result.Add((MonoBehaviour)c);
                    }
                }
            }
            return result;
        }

        private static bool Runs(MonoBehaviour b)
        {
            return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
        }

        // Pre-order list of an object and everything below it.
        internal static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> result = new List<GameObject>();
            AddSubtree(root.transform, result);
            return result;
        }

        private static void AddSubtree(Transform t, List<GameObject> result)
        {
            result.Add(t.gameObject);
            foreach (Transform child in t.children)
            {
                AddSubtree(child, result);
            }
        }

        // Sends Awake/OnEnable or OnDisable to the objects whose activeInHierarchy changed.
        internal static void ApplyActivation(List<GameObject> tree, List<bool> before)
        {
            for (int i = 0; i < tree.Count; i++)
            {
                GameObject go = tree[i];
                if (!go.IsLive || building)
                {
                    continue;
                }
                bool now = go.activeInHierarchy;
                if (now && !before[i])
                {
                    WakeObject(go);
                }
                else if (!now && before[i])
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is MonoBehaviour)
                        {
                            Disable((MonoBehaviour)c);
                        }
                    }
                }
            }
        }

        internal static void WakeObject(GameObject go)
        {
            if (!go.IsLive || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour && go.activeInHierarchy)
                {
                    WakeComponent((MonoBehaviour)c);
                }
            }
        }

        internal static void WakeComponent(MonoBehaviour b)
        {
            if (b.destroyed)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null, false);
            }
            if (b.enabled && b.gameObject.activeInHierarchy)
            {
                Enable(b);
            }
        }

        internal static void Enable(MonoBehaviour b)
        {
            if (!b.onEnabled && !b.destroyed)
            {
                b.onEnabled = true;
                Call(b, "OnEnable", null, false);
            }
        }

        internal static void Disable(MonoBehaviour b)
        {
            if (b.onEnabled)
            {
                b.onEnabled = false;
                Call(b, "OnDisable", null, false);
            }
        }

        private static void FlushDestroys()
        {
            while (pendingDestroys.Count > 0)
            {
                Object obj = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            GameObject root = obj as GameObject;
            if (root == null)
            {
                Component comp = (Component)obj;
                if (comp is MonoBehaviour)
                {
                    MonoBehaviour b = (MonoBehaviour)comp;
                    Disable(b);
                    if (b.awoken)
                    {
                        Call(b, "OnDestroy", null, false);
                    }
                }
                comp.gameObject.components.Remove(comp);
                comp.destroyed = true;
                return;
            }
            List<GameObject> tree = Subtree(root);
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour)
                    {
                        Disable((MonoBehaviour)c);
                    }
                }
            }
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour && ((MonoBehaviour)c).awoken)
                    {
                        Call(c, "OnDestroy", null, false);
                    }
                }
            }
            Transform parent = root.transform.parent;
            if (parent != null)
            {
                parent.children.Remove(root.transform);
                root.transform.parentTransform = null;
            }
            foreach (GameObject go in tree)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
                sceneObjects.Remove(go);
            }
        }

        // Calls a message method (public or not, 0 or 1 parameter) if the component's type has one.
        internal static void Call(Component target, string name, object arg, bool withArg)
        {
            Type type = target.GetType();
            MethodInfo method;
            if (!messageCache.TryGetValue((type, name, withArg), out method))
            {
                method = FindMessage(type, name, withArg);
                messageCache[(type, name, withArg)] = method;
            }
            if (method == null)
            {
                return;
            }
            object[] args = method.GetParameters().Length == 1 ? new object[] { arg } : null;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        private static MethodInfo FindMessage(Type type, string name, bool withArg)
        {
            MethodInfo fallback = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.ContainsGenericParameters)
                    {
                        continue;
                    }
                    int count = m.GetParameters().Length;
                    if (count == (withArg ? 1 : 0))
                    {
                        return m;
                    }
                    if (count <= 1 && fallback == null)
                    {
                        fallback = m;
                    }
                }
            }
            return fallback;
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            Component originalComponent = original as Component;
            GameObject source = originalComponent != null ? originalComponent.gameObject : original as GameObject;
            if (source == null)
            {
                Object copy = (Object)CopyObject(original, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<GameObject> tree = Subtree(source);
            foreach (GameObject src in tree)
            {
                GameObject dst = new GameObject(src.name);
                dst.tag = src.tag;
                dst.layer = src.layer;
                dst.activeSelfValue = src.activeSelfValue;
                map[src] = dst;
                map[src.transform] = dst.transform;
                for (int i = 1; i < src.components.Count; i++)
                {
                    Component c = (Component)Activator.CreateInstance(src.components[i].GetType(), true);
                    c.ownerObject = dst;
                    dst.components.Add(c);
                    map[src.components[i]] = c;
                }
            }
            foreach (GameObject src in tree)
            {
                GameObject dst = (GameObject)map[src];
                Transform st = src.transform;
                Transform dt = dst.transform;
                if (src != source)
                {
                    dt.parentTransform = (Transform)map[st.parentTransform];
                    dt.parentTransform.children.Add(dt);
                    dt.localPosition = st.localPosition;
                    dt.localRotation = st.localRotation;
                }
                dt.localScale = st.localScale;
                for (int i = 1; i < src.components.Count; i++)
                {
                    CopyFields(src.components[i], dst.components[i], typeof(MonoBehaviour), map);
                }
            }
            GameObject clone = (GameObject)map[source];
            clone.name = source.name + "(Clone)";
            clone.transform.localPosition = position ?? source.transform.position;
            clone.transform.localRotation = rotation ?? source.transform.rotation;
            // While a scene is being built the clone is not woken here, unlike Unity, where
            // Instantiate sends Awake at once; LoadScene wakes every object after the builder
            // returns.
            if (!building)
            {
                foreach (GameObject go in Subtree(clone))
                {
                    WakeObject(go);
                }
            }
            return originalComponent != null ? (Object)map[originalComponent] : clone;
        }

        // Unity's serialization rule: public or [SerializeField] instance fields, no delegates,
        // no [NonSerialized], no readonly; walks the class chain up to `stop`.
        private static void CopyFields(object src, object dst, Type stop, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != stop && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                    {
                        continue;
                    }
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
            Behaviour sb = src as Behaviour;
            if (sb != null)
            {
                ((Behaviour)dst).enabled = sb.enabled;
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
            {
                return null;
            }
            object mapped;
            if (value is Object)
            {
                return map.TryGetValue(value, out mapped) ? mapped : value;
            }
            Type t = value.GetType();
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                Array src = (Array)value;
                Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    dst.SetValue(CopyValue(src.GetValue(i), map), i);
                }
                return dst;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList dst = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    dst.Add(CopyValue(item, map));
                }
                return dst;
            }
            if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.FullName.StartsWith("System."))
            {
                return CopyObject(value, map);
            }
            return value;
        }

        private static object CopyObject(object value, Dictionary<object, object> map)
        {
            Type t = value.GetType();
            object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(value, copy, typeof(Object), map);
            return copy;
        }
    }
}
