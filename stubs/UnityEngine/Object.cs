// Stand-in for UnityEngine.Object: names, "destroyed is null", Destroy, Instantiate and FindObjectOfType (Unity is not rebuilt here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal bool isDestroyed;
        internal string objName = "";
        internal int instanceId = ++lastId;

        public string name
        {
            get { return this is Component c && c.go != null ? c.go.objName : objName; }
            set { if (this is Component c && c.go != null) c.go.objName = value; else objName = value; }
        }

        internal static bool IsNull(Object o) { return (object)o == null || o.isDestroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNull(this)); }
        public override int GetHashCode() { return instanceId; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // Takes effect at the end of the frame (Engine.RunFrame).
        public static void Destroy(Object obj)
        {
            // Unity's Destroy also takes an optional delay in seconds; this stub has no such
            // overload, so every Destroy here waits only for the end of the frame.
            if (!IsNull(obj)) Lifecycle.pendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj)) Lifecycle.DestroyNow(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in GameObject.all.ToArray())
                if (!go.isDestroyed && go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is T t && !c.isDestroyed) return t;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var res = new List<T>();
            foreach (var go in GameObject.all.ToArray())
                if (!go.isDestroyed && go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is T t && !c.isDestroyed) res.Add(t);
            return res.ToArray();
        }

        /// <summary>
        /// Unity also has Instantiate with a parent and an instantiateInWorldSpace flag, and with
        /// position, rotation and parent together; this stub has only these three overloads.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, false, default, default); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, false, default, default); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, true, position, rotation); }

        // Copy of a non-scene object (Material, ScriptableObject...): a member-wise copy with a fresh identity.
        internal virtual Object CloneAsset()
        {
            var o = (Object)MemberwiseClone();
            o.instanceId = ++lastId;
            o.isDestroyed = false;
            o.objName = objName + "(Clone)";
            return o;
        }
    }

    // Instantiate: copies a GameObject hierarchy, its components and their serialized fields, remapping inner references.
    internal static class Cloner
    {
        static readonly HashSet<Type> coreTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(GameObject) };
        static readonly object Skip = new object();

        internal static Object Clone(Object original, Transform parent, bool setWorld, Vector3 pos, Quaternion rot)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if (src == null) return original.CloneAsset();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(src, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, pair.Value, c.GetType(), map, 0);
            copy.objName = src.objName + "(Clone)";
            if (parent != null) copy.transform.SetParentRaw(parent);
            if (setWorld) { copy.transform.position = pos; copy.transform.rotation = rot; }
            if (copy.activeInHierarchy) Lifecycle.ActivateTree(copy);
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.objName, src.transform is RectTransform, true);
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go;
            map[src.transform] = go.transform;
            src.transform.CopyLocalTo(go.transform);
            foreach (var c in src.components)
            {
                if (c is Transform || c.isDestroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = go;
                if (c is Behaviour b) ((Behaviour)nc).enabledFlag = b.enabledFlag;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.children.ToArray())
            {
                if (child.isDestroyed) continue;
                var cc = CopyTree(child.go, map);
                cc.transform.parentT = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static bool IsStubType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type, bool allPrivate)
        {
            for (var t = type; t != null && t != typeof(object) && !coreTypes.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    // For the stub's own types every private field is copied too, so their
                    // internal state follows the copy. For other types only public and
                    // SerializeField fields are copied, as Unity's serializer does.
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || (allPrivate && IsStubType(t)))
                        yield return f;
                }
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map, int depth)
        {
            foreach (var f in SerializedFields(type, true))
            {
                var v = CopyValue(f.GetValue(from), map, depth);
                if (v != Skip) f.SetValue(to, v);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (depth > 10) return Skip;
            if (v is Events.UnityEventBase ev) return ev.CloneRemapped(map);
            if (v is Array arr)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    var e = CopyValue(arr.GetValue(i), map, depth + 1);
                    na.SetValue(e == Skip ? arr.GetValue(i) : e, i);
                }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)v;
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var item in src)
                {
                    var e = CopyValue(item, map, depth + 1);
                    nl.Add(e == Skip ? item : e);
                }
                return nl;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System")))
            {
                object n;
                try { n = Activator.CreateInstance(t, true); }
                catch (MissingMethodException) { n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
                CopyFields(v, n, t, map, depth + 1);
                return n;
            }
            return Skip;
        }
    }
}
