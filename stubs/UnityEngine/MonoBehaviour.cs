// Stand-in for UnityEngine's MonoBehaviour, coroutines, Invoke and the yield instructions (Unity is not rebuilt here).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutineNamed(routine, null); }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var mi = Lifecycle.FindMethod(GetType(), methodName, 1) ?? Lifecycle.FindMethod(GetType(), methodName, 0);
            if (mi == null || !typeof(IEnumerator).IsAssignableFrom(mi.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var e = (IEnumerator)mi.Invoke(this, mi.GetParameters().Length == 1 ? new[] { value } : null);
            return StartCoroutineNamed(e, methodName);
        }

        Coroutine StartCoroutineNamed(IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (isDestroyed || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, root = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Lifecycle.coroutines.Add(co);
            Lifecycle.Step(co);
            return co;
        }

        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in coroutines.ToArray()) if (co.root == routine) co.Stop();
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var co in coroutines.ToArray()) if (co.methodName == methodName) co.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (var co in coroutines.ToArray()) co.Stop();
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Lifecycle.invokes.Add(new Lifecycle.InvokeEntry { owner = this, name = methodName, time = Time.timeD + time, rate = repeatRate });
        }
        public void CancelInvoke() { Lifecycle.invokes.RemoveAll(e => e.owner == (object)this); }
        public void CancelInvoke(string methodName) { Lifecycle.invokes.RemoveAll(e => e.owner == (object)this && e.name == methodName); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int kind;            // 0 next frame, 1 scaled seconds, 2 end of frame, 3 another coroutine, 4 custom instruction
        internal double until;
        internal int notBeforeFrame;
        internal Coroutine waitFor;
        internal CustomYieldInstruction custom;

        internal void Stop()
        {
            done = true;
            owner?.coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime;
        internal double until = -1;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        /// <summary>
        /// Compared against the stepped real-time clock, not wall time as in Unity.
        /// </summary>
        public override bool keepWaiting { get { return Time.realtimeD < until - 1e-6; } }
    }

    // Scenes load and unload at once here: the operation is already done.
    public class AsyncOperation : YieldInstruction { }
}
