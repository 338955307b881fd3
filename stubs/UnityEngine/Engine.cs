// Stand-in for Unity's player loop and Time: the host runs frames through Engine.RunFrame (Unity is not rebuilt here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float frameStep = 1f / 30f;
        public static event Action onFrame;
        public static bool quitRequested;

        public static void Log(string line) { Console.WriteLine(line); }

        // One frame: Start, Update, Invoke, coroutines, LateUpdate, onFrame hooks, end-of-frame coroutines, destroys, input reset.
        public static void RunFrame()
        {
            Time.Advance();
            var snap = Lifecycle.behaviours.ToArray();
            foreach (var b in snap)
                if (!b.started && b.isActiveAndEnabled) { b.started = true; Lifecycle.Call(b, "Start"); }
            Pass(snap, "Update");
            Lifecycle.RunInvokes();
            Lifecycle.RunCoroutines(false);
            Pass(snap, "LateUpdate");
            if (onFrame != null)
                foreach (Action a in onFrame.GetInvocationList())
                    try { a(); } catch (Exception ex) { Log("Exception: " + ex); }
            Lifecycle.RunCoroutines(true);
            // Pending destroys run here after the end-of-frame coroutines, whereas Unity completes
            // destruction before rendering and so before WaitForEndOfFrame resumes.
            Lifecycle.ProcessDestroys();
            HostInput.EndFrame();
        }

        // As in Unity, a pass calls only the behaviours that were active and enabled when it began.
        static void Pass(Behaviour[] snap, string method)
        {
            foreach (var b in snap.Where(b => b.started && b.isActiveAndEnabled).ToArray())
                if (b.isActiveAndEnabled) Lifecycle.Call(b, method);
        }
    }

    public static class Time
    {
        internal static double timeD, unscaledD, realtimeD;
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// deltaTime is the fixed frameStep times timeScale in this stub, unlike Unity, where it is
        /// the measured length of the last frame; unscaledDeltaTime is likewise the fixed step
        /// rather than a measured one.
        /// </summary>
        public static float deltaTime { get { return Engine.frameStep * timeScale; } }
        public static float unscaledDeltaTime { get { return Engine.frameStep; } }
        public static float unscaledTime { get { return (float)unscaledD; } }

        internal static void Advance()
        {
            frameCount++;
            timeD += deltaTime;
            unscaledD += Engine.frameStep;
            // The realtime clock only advances by one frameStep per frame here, so it tracks
            // frames run rather than wall-clock time as Unity's realtime clock does.
            realtimeD += Engine.frameStep;
        }
    }

    // The engine's side of the life cycle: reflection calls, the registry of live behaviours, invokes, coroutines, destroys.
    internal static class Lifecycle
    {
        internal sealed class InvokeEntry { public MonoBehaviour owner; public string name; public double time; public float rate; }

        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
        static bool inEndOfFrame;

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (cache.TryGetValue(key, out var mi)) return mi;
            for (var t = type; t != null && mi == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition) { mi = m; break; }
            cache[key] = mi;
            return mi;
        }

        static void Run(object target, MethodInfo mi, object[] args)
        {
            try
            {
                var r = mi.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (Exception ex) { Engine.Log("Exception: " + ex); }
        }

        internal static bool Call(object target, string name)
        {
            var mi = FindMethod(target.GetType(), name, 0);
            if (mi == null) return false;
            Run(target, mi, null);
            return true;
        }

        internal static bool CallWithArg(object target, string name, object arg)
        {
            var mi = FindMethod(target.GetType(), name, 1);
            if (mi != null && (arg == null || mi.GetParameters()[0].ParameterType.IsInstanceOfType(arg))) { Run(target, mi, new[] { arg }); return true; }
            return Call(target, name);
        }

        // A behaviour on an object active in the hierarchy: Awake once, OnEnable if enabled.
        internal static void Wake(Behaviour b)
        {
            if (b.isDestroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                behaviours.Add(b);
                Call(b, "Awake");
            }
            if (b.enabledFlag && !b.enableCalled && !b.isDestroyed && b.go.activeInHierarchy)
            {
                b.enableCalled = true;
                Call(b, "OnEnable");
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            if (go.isDestroyed || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b && go.activeInHierarchy) Wake(b);
            foreach (var ch in go.transform.children.ToArray())
                if (ch.go.activeSelfFlag) ActivateTree(ch.go);
        }

        internal static void DeactivateTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                if (c is Behaviour b && b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
            }
            foreach (var ch in go.transform.children.ToArray())
                if (ch.go.activeSelfFlag) DeactivateTree(ch.go);
        }

        internal static void RunInvokes()
        {
            var due = invokes.Where(e => e.time <= Time.timeD + 1e-6).OrderBy(e => e.time).ToList();
            foreach (var e in due)
            {
                if (!invokes.Contains(e)) continue;
                if (e.owner.isDestroyed) { invokes.Remove(e); continue; }
                if (e.rate > 0) e.time += e.rate; else invokes.Remove(e);
                if (!Call(e.owner, e.name))
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
            }
        }

        internal static void RunCoroutines(bool endOfFrame)
        {
            inEndOfFrame = endOfFrame;
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.isDestroyed || !co.owner.go.activeInHierarchy) { co.Stop(); continue; }
                if (Time.frameCount < co.notBeforeFrame) continue;
                bool ready;
                if (endOfFrame) ready = co.kind == 2;
                else
                    switch (co.kind)
                    {
                        case 0: ready = true; break;
                        case 1: ready = Time.timeD >= co.until - 1e-6; break;
                        case 3: ready = co.waitFor.done; break;
                        case 4:
                            try { ready = !co.custom.keepWaiting; }
                            catch (Exception ex) { Engine.Log("Exception: " + ex); co.Stop(); continue; }
                            break;
                        default: ready = false; break;
                    }
                if (ready) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
            inEndOfFrame = false;
        }

        // Runs a coroutine until its next yield (nested enumerators run inside it).
        internal static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Engine.Log("Exception: " + ex); co.Stop(); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.Stop(); return; }
                    continue;
                }
                object y = top.Current;
                co.notBeforeFrame = Time.frameCount + 1;
                co.kind = 0;
                switch (y)
                {
                    case WaitForSeconds w: co.kind = 1; co.until = Time.timeD + w.seconds; break;
                    case WaitForEndOfFrame _: co.kind = 2; co.notBeforeFrame = inEndOfFrame ? Time.frameCount + 1 : Time.frameCount; break;
                    case Coroutine c: co.kind = 3; co.waitFor = c; break;
                    // WaitForSecondsRealtime is timed against realtimeD, which grows by frameStep
                    // each frame, so in this stub the wait lasts a number of frames rather than
                    // real seconds as in Unity.
                    case WaitForSecondsRealtime r: r.until = Time.realtimeD + r.waitTime; co.kind = 4; co.custom = r; break;
                    case CustomYieldInstruction ci: co.kind = 4; co.custom = ci; break;
                    case IEnumerator e: co.stack.Push(e); continue;
                }
                return;
            }
        }

        internal static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.isDestroyed) return;
            if (o is GameObject go)
            {
                var parent = go.transform.parentT;
                DestroyTree(go);
                if (parent != null) parent.children.Remove(go.transform);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (o is Component c)
            {
                DestroyComponent(c);
                c.go?.components.Remove(c);
            }
            else o.isDestroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); invokes.RemoveAll(e => e.owner == (object)mb); }
            if (c is Behaviour b)
            {
                if (b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
                if (b.awoken) Call(b, "OnDestroy");
                behaviours.Remove(b);
            }
            c.isDestroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (!(c is Transform)) DestroyComponent(c);
            foreach (var ch in go.transform.children.ToArray())
                if (!ch.isDestroyed) DestroyTree(ch.go);
            go.transform.isDestroyed = true;
            go.isDestroyed = true;
            GameObject.all.Remove(go);
        }
    }
}
