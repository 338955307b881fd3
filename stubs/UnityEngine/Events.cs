// Stand-in for UnityEngine.Events: UnityEvent and UnityAction (Unity is not rebuilt here).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners() { listeners.Clear(); }

        // For Instantiate: the copy's listeners whose target lies in the copied hierarchy point at the copies.
        internal UnityEventBase CloneRemapped(Dictionary<object, object> map)
        {
            // Runtime listeners are carried into the copy here; Unity's Instantiate copies only
            // persistent, serialized listeners, so ones added with AddListener are not copied.
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var d in listeners)
            {
                var t = RemapTarget(d.Target, map);
                copy.listeners.Add(t == d.Target ? d : Delegate.CreateDelegate(d.GetType(), t, d.Method));
            }
            return copy;
        }

        // A method of a copied object, or a lambda whose captured objects were copied.
        static object RemapTarget(object target, Dictionary<object, object> map)
        {
            if (target == null) return null;
            if (map.TryGetValue(target, out var mapped)) return mapped;
            var type = target.GetType();
            if (!type.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false)) return target;
            object clone = null;
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var v = f.GetValue(target);
                if (v == null || !map.TryGetValue(v, out var m)) continue;
                clone ??= typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
                f.SetValue(clone, m);
            }
            return clone ?? target;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>
        /// Only runtime listeners exist here; Unity's UnityEvent also calls persistent listeners
        /// set in the inspector.
        /// </summary>
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
    }
}
