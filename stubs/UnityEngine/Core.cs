// Stand-in for the Unity engine (UnityEngine.dll): the object model — objects, game objects, components, behaviours,
// transforms. The lifecycle, wiring and frame loop behind them are in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string m_name = "";
        internal bool destroyed;

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return m_name; }
        internal virtual void SetName(string value) { m_name = value; }

        // A destroyed object equals null, as in Unity.
        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        /// <summary>
        /// A destroyed object's Equals(null) is false here, because this compares references only.
        /// Unity's Equals treats a destroyed object as equal to null, as its == does.
        /// </summary>
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // Game objects and components go at the end of the frame; assets at once.
        public static void Destroy(Object obj) { Engine.Destroy(obj); }
        public static void DestroyObject(Object obj) { Engine.Destroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            // A child marks its root as persistent here, so the whole hierarchy is kept. Unity
            // keeps only root objects and logs a warning for a child.
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.persistent = true;
        }

        public static Object Instantiate(Object original) { return Engine.Instantiate(original, false, default(Vector3), default(Quaternion)); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, false, default(Vector3), default(Quaternion)); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject == null ? null : gameObject.transform; } }

        internal override string GetName() { return gameObject == null ? base.GetName() : gameObject.name; }
        internal override void SetName(string value) { if (gameObject == null) base.SetName(value); else gameObject.name = value; }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour) Engine.Refresh((MonoBehaviour)this);
            }
        }

        public bool isActiveAndEnabled { get { return m_enabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool wired, awoken, started, onEnabled;

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }
        public void StopAllCoroutines() { Coroutines.StopAll(this); }

        // By method name on this object's class, private methods included.
        public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time, 0f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Invokes.Add(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Invokes.Cancel(this, null); }
        public void CancelInvoke(string methodName) { Invokes.Cancel(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_active = true;
        internal bool persistent;   // DontDestroyOnLoad, set on roots
        internal bool isAsset;      // a prefab loaded from Resources: no lifecycle, not in the scene

        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here. Unity gives a new GameObject a plain
            // Transform.
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.roots.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !m_active) return false;
                Transform p = transform.parent;
                return p == null ? !isAsset : p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            m_active = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return Engine.Add(this, componentType); }

        // A missing component is added, as the scene would have held it (see Engine.CanCreate).
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            if (destroyed) return null;
            // Unity returns null for a missing component instead of adding one.
            Component c = Find(type);
            if (c == null && Engine.CanCreate(type))
                c = AddComponent(type);
            return c;
        }

        // By class name, as Unity does; an existing component only.
        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (c.GetType().Name == type) return c;
            return null;
        }

        internal Component Find(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        // Searches this object and all below it, inactive ones too; when none has one, one is added here.
        public T GetComponentInChildren<T>()
        {
            // Unity's default skips inactive objects and returns null when none has the component.
            Component c = FindInChildren(typeof(T));
            if (c == null && !destroyed && Engine.CanCreate(typeof(T)))
                c = AddComponent(typeof(T));
            return (T)(object)c;
        }

        Component FindInChildren(Type type)
        {
            Component c = Find(type);
            if (c != null) return c;
            foreach (Transform child in transform.children)
            {
                c = child.gameObject.FindInChildren(type);
                if (c != null) return c;
            }
            return null;
        }

        // Active objects only, as Unity's default.
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components)
                if (c is T && !c.destroyed) found.Add((T)(object)c);
            foreach (Transform child in transform.children)
                child.gameObject.Collect(found);
        }

        // Calls the named method (private ones too) on every MonoBehaviour of this object.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed)
                    received |= Engine.CallByName((MonoBehaviour)c, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Active objects only; a name without '/' is looked for anywhere, a path from a root. Missing gives null.
        public static GameObject Find(string name)
        {
            foreach (GameObject root in Engine.roots.ToArray())
            {
                if (!root.activeInHierarchy) continue;
                GameObject go = name.Contains("/") ? root.FindPath(name) : root.FindNamed(name);
                if (go != null) return go;
            }
            return null;
        }

        GameObject FindNamed(string n)
        {
            if (!activeInHierarchy) return null;
            if (name == n) return this;
            foreach (Transform child in transform.children)
            {
                GameObject go = child.gameObject.FindNamed(n);
                if (go != null) return go;
            }
            return null;
        }

        GameObject FindPath(string path)
        {
            string[] parts = path.TrimStart('/').Split('/');
            if (parts[0] != name) return null;
            Transform t = transform;
            for (int i = 1; i < parts.Length && t != null; i++)
                t = t.Child(parts[i]);
            return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        Transform m_parent;
        Vector3 m_localPosition;
        Quaternion m_localRotation = Quaternion.identity;
        Vector3 m_localScale = Vector3.one;

        internal Transform() { }

        public Transform parent { get { return m_parent; } set { SetParent(value); } }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_parent) return;
            for (Transform p = parent; p != null; p = p.m_parent)
                if (p == this) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (m_parent != null) m_parent.children.Remove(this); else Engine.roots.Remove(gameObject);
            m_parent = parent;
            if (parent != null) parent.children.Add(this); else Engine.roots.Add(gameObject);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Engine.Refresh(gameObject);
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
        static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set
            {
                float n = (float)Math.Sqrt(value.x * value.x + value.y * value.y + value.z * value.z + value.w * value.w);
                m_localRotation = n == 0 ? Quaternion.identity : new Quaternion(value.x / n, value.y / n, value.z / n, value.w / n);
            }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 ps = m_parent == null ? Vector3.one : m_parent.lossyScale;
                return new Vector3(ps.x * m_localScale.x, ps.y * m_localScale.y, ps.z * m_localScale.z);
            }
        }

        public Vector3 position
        {
            get
            {
                if (m_parent == null) return m_localPosition;
                Vector3 s = m_parent.lossyScale;
                return m_parent.position + m_parent.rotation * new Vector3(s.x * m_localPosition.x, s.y * m_localPosition.y, s.z * m_localPosition.z);
            }
            set
            {
                if (m_parent == null) { m_localPosition = value; return; }
                Vector3 s = m_parent.lossyScale;
                Vector3 v = Inverse(m_parent.rotation) * (value - m_parent.position);
                m_localPosition = new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
            }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { localRotation = m_parent == null ? value : Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }

        public int childCount { get { return children.Count; } }

        // A child the scene would have held is made when missing.
        public Transform GetChild(int index)
        {
            // Unity throws for an index past the last child instead of making children.
            while (children.Count <= index)
                Engine.NewChild(this, children.Count.ToString());
            return children[index];
        }

        // A path of child names; the missing part of the path is made, as the scene would have held it.
        public Transform Find(string name)
        {
            // Unity returns null when any part of the path is missing.
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.Child(part) ?? Engine.NewChild(t, part).transform;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }

        internal Transform Child(string name)
        {
            foreach (Transform c in children)
                if (c.gameObject.name == name) return c;
            return null;
        }

        public int GetSiblingIndex()
        {
            return m_parent != null ? m_parent.children.IndexOf(this) : Engine.roots.IndexOf(gameObject);
        }

        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place here. Unity also reorders root objects within the
            // scene.
            if (m_parent == null) return;
            List<Transform> list = m_parent.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Rect rect { get { Vector2 s = sizeDelta; return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y); } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
