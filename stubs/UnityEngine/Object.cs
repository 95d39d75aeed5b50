// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform and the serialization attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.UI
{
}

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

#pragma warning disable CS0660, CS0661
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return (object)o != null && !o.destroyed;
        }

        public static Object Instantiate(Object original)
        {
            return Runner.Clone(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Runner.Clone(original, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            if (obj)
            {
                Runner.pendingDestroys.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            Runner.DestroyNow(obj);
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Runner.sceneObjects)
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (type.IsInstanceOfType(c))
                        {
                            return c;
                        }
                    }
                }
            }
            return null;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.keepOnLoad = true;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
    }
#pragma warning restore CS0660, CS0661

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isAsset;
        internal bool keepOnLoad;

        public GameObject(string name)
        {
            this.name = name;
            isAsset = Runner.creatingAssets;
            Transform t = new Transform();
            t.ownerObject = this;
            components.Add(t);
            if (!isAsset)
            {
                Runner.sceneObjects.Add(this);
            }
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = transform.parentTransform;
                return activeSelfValue && (p == null || p.ownerObject.activeInHierarchy);
            }
        }

        // A live scene object (not an asset, not destroyed).
        internal bool IsLive
        {
            get { return !isAsset && !destroyed; }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            List<GameObject> tree = Runner.Subtree(this);
            List<bool> before = tree.ConvertAll(g => g.activeInHierarchy);
            activeSelfValue = value;
            Runner.ApplyActivation(tree, before);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        // Inactive objects are skipped, as Unity does by default.
        public T[] GetComponentsInChildren<T>()
        {
            List<T> result = new List<T>();
            foreach (GameObject go in Runner.Subtree(this))
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is T)
                        {
                            result.Add((T)(object)c);
                        }
                    }
                }
            }
            return result.ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.ownerObject = this;
            components.Add(c);
            if (c is MonoBehaviour && IsLive && !Runner.building && activeInHierarchy)
            {
                Runner.WakeComponent((MonoBehaviour)c);
            }
            return c;
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour)
                {
                    Runner.Call(c, methodName, value, true);
                }
            }
        }

        /// <summary>
        /// A tag that was never defined gives null here, and an empty array from
        /// FindGameObjectsWithTag; Unity throws for an undefined tag in both.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] found = FindGameObjectsWithTag(tag);
            return found.Length > 0 ? found[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Runner.sceneObjects.FindAll(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject ownerObject;

        public GameObject gameObject
        {
            get { return ownerObject; }
        }

        public Transform transform
        {
            get { return ownerObject.transform; }
        }

        public override string name
        {
            get { return ownerObject.name; }
            set { ownerObject.name = value; }
        }

        public string tag
        {
            get { return ownerObject.tag; }
            set { ownerObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return ownerObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return ownerObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return ownerObject.GetComponentsInChildren<T>();
        }

        public void SendMessage(string methodName, object value = null)
        {
            ownerObject.SendMessage(methodName, value);
        }
    }

    public class Behaviour : Component
    {
        private bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && mb.awoken && ownerObject.IsLive && ownerObject.activeInHierarchy)
                {
                    if (value)
                    {
                        Runner.Enable(mb);
                    }
                    else
                    {
                        Runner.Disable(mb);
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool onEnabled;

        /// <summary>
        /// On an inactive object the routine is still stepped and queued here; Unity logs an error
        /// and does not start it.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine(this, routine);
            co.Step();
            if (!co.done)
            {
                Runner.coroutines.Add(co);
            }
            return co;
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly int startFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            startFrame = Runner.FrameCount;
        }

        internal bool Waiting
        {
            get
            {
                object current = routine.Current;
                AsyncOperation op = current as AsyncOperation;
                Coroutine inner = current as Coroutine;
                return (op != null && !op.isDone) || (inner != null && !inner.done);
            }
        }

        internal void Step()
        {
            done = !routine.MoveNext();
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        internal void SetParent(Transform newParent)
        {
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            List<GameObject> tree = Runner.Subtree(ownerObject);
            List<bool> before = tree.ConvertAll(g => g.activeInHierarchy);
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            position = worldPos;
            rotation = worldRot;
            Vector3 ps = newParent != null ? newParent.lossyScale : Vector3.one;
            localScale = new Vector3(worldScale.x / ps.x, worldScale.y / ps.y, worldScale.z / ps.z);
            Runner.ApplyActivation(tree, before);
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException here, where Unity throws
        /// UnityException.
        /// </summary>
        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.ownerObject.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        /// <summary>
        /// Public in Unity; internal here, so only code in this assembly can read it.
        /// </summary>
        internal Vector3 lossyScale
        {
            get
            {
                Vector3 ps = parentTransform != null ? parentTransform.lossyScale : Vector3.one;
                return Vector3.Scale(ps, localScale);
            }
        }

        /// <summary>
        /// TransformPoint and InverseTransformPoint are public in Unity but internal here.
        /// </summary>
        internal Vector3 TransformPoint(Vector3 point)
        {
            Vector3 v = localRotation * Vector3.Scale(localScale, point) + localPosition;
            return parentTransform == null ? v : parentTransform.TransformPoint(v);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 v = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            v = Quaternion.Inverse(localRotation) * (v - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        // The angle is in radians, about an axis in local space.
        public void RotateAroundLocal(Vector3 axis, float angle)
        {
            localRotation = localRotation * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis);
        }
    }
}
