// Stand-in for the LeanTween package (LeanTween, LTDescr, LeanTweenType); the package is not rebuilt here.
// Tweens are linear (ease is not modelled) and advance once per frame from Engine.onFrame.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, clamp, pingPong }

public class LTDescr
{
    internal enum Kind { Value, Scale, MoveLocalX, MoveLocalY }

    /// <summary>
    /// In this stub the id is a plain count from 1 that is never reused, while LeanTween packs a
    /// pool index and a reuse counter into its ids, so the numbers differ from the package's.
    /// </summary>
    public int id;
    internal GameObject target;
    internal Kind kind;
    internal Vector3 from, to;
    internal float time, passed;
    internal bool started, fromSet, ignoreTimeScale, removed;
    internal int repeat = 1, passesDone;
    internal bool pingPong, backwards;
    internal Action<float> onUpdateFloat;
    internal Action onComplete;

    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setRepeat(int repeat) { this.repeat = repeat; return this; }
    public LTDescr setLoopType(LeanTweenType loopType) { pingPong = loopType == LeanTweenType.pingPong; return this; }
    public LTDescr setIgnoreTimeScale(bool ignore) { ignoreTimeScale = ignore; return this; }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static int nextId = 1;
    static bool hooked;

    static LTDescr Add(GameObject go, LTDescr.Kind kind, Vector3 to, float time)
    {
        if (!hooked) { hooked = true; Engine.onFrame += Advance; }
        var d = new LTDescr { id = nextId++, target = go, kind = kind, to = to, time = time };
        tweens.Add(d);
        return d;
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        var d = Add(gameObject, LTDescr.Kind.Value, new Vector3(to, 0, 0), time);
        d.from = new Vector3(from, 0, 0);
        d.fromSet = true;
        d.onUpdateFloat = callOnUpdate;
        return d;
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) { return Add(gameObject, LTDescr.Kind.Scale, to, time); }
    public static LTDescr moveLocalX(GameObject gameObject, float to, float time) { return Add(gameObject, LTDescr.Kind.MoveLocalX, new Vector3(to, 0, 0), time); }
    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) { return Add(gameObject, LTDescr.Kind.MoveLocalY, new Vector3(to, 0, 0), time); }

    public static void cancel(GameObject gameObject)
    {
        foreach (var d in tweens)
            if (ReferenceEquals(d.target, gameObject)) d.removed = true;
        tweens.RemoveAll(d => d.removed);
    }

    public static void cancel(int id)
    {
        foreach (var d in tweens)
            if (d.id == id) d.removed = true;
        tweens.RemoveAll(d => d.removed);
    }

    // Called once per frame (Engine.onFrame): moves every tween by this frame's time.
    static void Advance()
    {
        foreach (var d in tweens.ToArray())
        {
            if (d.removed) continue;
            if (d.target == null) { d.removed = true; continue; }   // destroyed object: the tween is dropped
            try { Step(d, d.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime); }
            catch (Exception e) { Engine.Log("Exception: " + e); }   // printed, as the engine prints exceptions
        }
        tweens.RemoveAll(d => d.removed);
    }

    static void Step(LTDescr d, float dt)
    {
        if (!d.started)
        {
            d.started = true;
            if (!d.fromSet) d.from = Current(d);
        }
        d.passed += dt;
        float t = d.time <= 0 ? 1f : Mathf.Clamp01(d.passed / d.time);
        Apply(d, d.backwards ? 1f - t : t);
        if (t < 1f) return;

        d.passesDone++;
        if (d.repeat < 0 || d.passesDone < d.repeat)
        {
            d.passed = 0;
            if (d.pingPong) d.backwards = !d.backwards;
            return;
        }
        d.removed = true;
        d.onComplete?.Invoke();
    }

    static Vector3 Current(LTDescr d)
    {
        var tr = d.target.transform;
        switch (d.kind)
        {
            case LTDescr.Kind.Scale: return tr.localScale;
            case LTDescr.Kind.MoveLocalX: return new Vector3(tr.localPosition.x, 0, 0);
            case LTDescr.Kind.MoveLocalY: return new Vector3(tr.localPosition.y, 0, 0);
            default: return d.from;
        }
    }

    static void Apply(LTDescr d, float t)
    {
        Vector3 v = d.from + (d.to - d.from) * t;
        var tr = d.target.transform;
        switch (d.kind)
        {
            case LTDescr.Kind.Value: d.onUpdateFloat?.Invoke(v.x); break;
            case LTDescr.Kind.Scale: tr.localScale = v; break;
            case LTDescr.Kind.MoveLocalX: { var p = tr.localPosition; p.x = v.x; tr.localPosition = p; break; }
            case LTDescr.Kind.MoveLocalY: { var p = tr.localPosition; p.y = v.x; tr.localPosition = p; break; }
        }
    }
}
