// Stand-in for Unity's coroutines and yield instructions: Coroutine, WaitForSeconds, WaitForEndOfFrame, WaitUntil/WaitWhile, CustomYieldInstruction, AsyncOperation, ResourceRequest.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class YieldInstruction { }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double until;
        internal int readyFrame;
        internal bool endOfFrame;
        internal bool done;
        internal Coroutine() { }
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed partial class WaitForEndOfFrame : YieldInstruction { }
    public sealed partial class WaitForFixedUpdate : YieldInstruction { }

    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public partial class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.s_unscaled + waitTime;
                if (Time.s_unscaled + 1e-5 < until) return true;
                until = -1;
                return false;
            }
        }
    }

    public sealed partial class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed partial class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    public partial class AsyncOperation : YieldInstruction
    {
        internal bool m_isDone;
        internal float m_progress;
        Action<AsyncOperation> m_completed;

        public bool isDone { get { return m_isDone; } }
        public float progress { get { return m_isDone ? 1f : m_progress; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (m_isDone) value(this); else m_completed += value; }
            remove { m_completed -= value; }
        }

        // Marks the operation finished (progress 1) and raises completed.
        internal void Complete()
        {
            if (m_isDone) return;
            m_isDone = true;
            m_progress = 1f;
            Action<AsyncOperation> c = m_completed;
            m_completed = null;
            if (c != null) c(this);
        }
    }

    public partial class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;
        public Object asset { get { return m_asset; } }
    }

    internal static class CoroutineRunner
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("Coroutine couldn't be started: routine is null"); return null; }
            if (owner.destroyed || owner.m_go == null || !owner.m_go.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            co.stack.Push(routine);
            all.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in all.ToArray())
                if (ReferenceEquals(co.owner, owner) && !co.done && match(co)) Finish(co);
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            co.stack.Clear();
            all.Remove(co);
        }

        // Runs the coroutine until it yields something to wait for (nested IEnumerators run inline).
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { Finish(co); return; }
                IEnumerator e = co.stack.Peek();
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!moved) { co.stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction))
                {
                    co.stack.Push((IEnumerator)y);
                    continue;
                }
                co.wait = y;
                co.endOfFrame = y is WaitForEndOfFrame;
                co.readyFrame = co.endOfFrame && EngineHost.beforeEndOfFrame ? Time.s_frame : Time.s_frame + 1;
                if (y is WaitForSeconds) co.until = Time.s_time + ((WaitForSeconds)y).m_Seconds;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (Time.s_frame < co.readyFrame) return false;
            object w = co.wait;
            if (w == null) return true;
            if (w is WaitForSeconds) return Time.s_time + 1e-5 >= co.until;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is CustomYieldInstruction)
            {
                try { return !((CustomYieldInstruction)w).keepWaiting; }
                catch (Exception ex) { Debug.LogException(ex); Finish(co); return false; }
            }
            // Any other yielded object, WaitForFixedUpdate among them, resumes on the next frame
            // here, whereas Unity resumes after WaitForFixedUpdate only once the next physics step
            // has run.
            return true;
        }

        internal static void RunPhase(bool endOfFramePhase)
        {
            foreach (Coroutine co in all.ToArray())
            {
                if (co.done || co.endOfFrame != endOfFramePhase) continue;
                if (co.owner.destroyed || !co.owner.m_go.IsLive) { Finish(co); continue; }
                if (Ready(co)) Advance(co);
            }
        }
    }
}
