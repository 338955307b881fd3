// Stand-in for UnityEngine's GameObject, Component and Behaviour (Unity is not rebuilt here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        Transform tr;

        public GameObject(string name) : this(name, false, true) { }
        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)), true)
        {
            foreach (var t in components)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        internal GameObject(string name, bool rect, bool _)
        {
            objName = name;
            tr = rect ? new RectTransform() : new Transform();
            tr.go = this;
            components.Add(tr);
            all.Add(this);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get
            {
                for (var t = tr; t != null; t = t.parentT)
                    if (!t.go.activeSelfFlag) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value || isDestroyed) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            bool now = activeInHierarchy;
            if (was == now) return;
            if (now) Lifecycle.ActivateTree(this); else Lifecycle.DeactivateTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(tr is RectTransform)) ReplaceTransform(new RectTransform());
                return tr;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is Behaviour b && activeInHierarchy) Lifecycle.Wake(b);
            return c;
        }

        void ReplaceTransform(Transform n)
        {
            var old = tr;
            old.CopyLocalTo(n);
            n.go = this;
            n.parentT = old.parentT;
            n.children.AddRange(old.children);
            foreach (var ch in n.children) ch.parentT = n;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = n;
            components[components.IndexOf(old)] = n;
            tr = n;
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t && !c.isDestroyed) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c) && !c.isDestroyed) return c; return null; }
        public T[] GetComponents<T>() { return components.Where(c => !c.isDestroyed).OfType<T>().ToArray(); }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            var c = GetComponent<T>();
            if (c != null) return c;
            foreach (var ch in tr.children)
            {
                if (ch.isDestroyed || (!includeInactive && !ch.go.activeSelfFlag)) continue;
                c = ch.go.GetComponentInChildren<T>(includeInactive);
                if (c != null) return c;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var res = new List<T>();
            Collect(this, includeInactive, res);
            return res.ToArray();
        }

        static void Collect<T>(GameObject g, bool includeInactive, List<T> res)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            res.AddRange(g.GetComponents<T>());
            foreach (var ch in g.tr.children)
                if (!ch.isDestroyed) Collect(ch.go, includeInactive, res);
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (var t = tr; t != null; t = t.parentT)
            {
                if (!includeInactive && !t.go.activeInHierarchy) continue;
                var c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.isDestroyed)
                    found |= Lifecycle.CallWithArg(mb, methodName, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
    }

    public class Component : Object
    {
        internal GameObject go;

        /// <summary>
        /// A destroyed component keeps its GameObject in this stub, so this still returns it,
        /// unlike Unity, which throws a MissingReferenceException when a destroyed component is
        /// used.
        /// </summary>
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go?.transform; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>(bool includeInactive = false) { return go.GetComponentInParent<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        internal bool awoken, started, enableCalled;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (isDestroyed || go == null || !awoken || !go.activeInHierarchy) return;
                if (value && !enableCalled) { enableCalled = true; Lifecycle.Call(this, "OnEnable"); }
                else if (!value && enableCalled) { enableCalled = false; Lifecycle.Call(this, "OnDisable"); }
            }
        }

        public bool isActiveAndEnabled { get { return enabledFlag && !isDestroyed && go != null && go.activeInHierarchy; } }
    }
}
