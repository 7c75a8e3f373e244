// Engine stand-in: coroutines and the yield instructions (null, WaitForSeconds, WaitUntil, nested, end of frame).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    /// <summary>
    /// Here it is a plain YieldInstruction that Ready checks against unscaled time, while in Unity
    /// it is a CustomYieldInstruction with keepWaiting and a settable waitTime.
    /// </summary>
    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSecondsRealtime(float time) { m_Seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        float m_ResumeAt;
        int m_LastFrame = -1;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Root = routine;
            m_Stack.Push(routine);
        }

        internal bool AtEndOfFrame { get { return m_Wait is WaitForEndOfFrame; } }

        bool Ready()
        {
            switch (m_Wait)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= m_ResumeAt;
                case WaitForSecondsRealtime _: return Time.unscaledTime >= m_ResumeAt;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine co: return co.m_Done;
                default: return true;
            }
        }

        /// <summary>Resumes the coroutine once a frame when what it waits for is over.</summary>
        internal void Tick(bool endOfFrame)
        {
            if (m_Done || m_LastFrame == Time.frameCount || AtEndOfFrame != endOfFrame || !Ready()) return;
            Step();
        }

        internal void Step()
        {
            m_LastFrame = Time.frameCount;
            m_Wait = null;
            while (!m_Done)
            {
                var top = m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { PlayerLoop.Report(e); m_Done = true; break; }
                if (!moved)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) m_Done = true;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { m_Stack.Push(nested); continue; }
                m_Wait = y;
                if (y is WaitForSeconds ws) m_ResumeAt = Time.time + ws.m_Seconds;
                if (y is WaitForSecondsRealtime wr) m_ResumeAt = Time.unscaledTime + wr.m_Seconds;
                break;
            }
            if (m_Done) m_Owner.m_Coroutines.Remove(this);
        }
    }
}
