// Stand-in for Unity's coroutines (UnityEngine): Coroutine, YieldInstruction and the wait instructions, and their runner.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>
    /// Unity's WaitUntil and WaitWhile, which derive from this class, are not given here.
    /// </summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    /// Waits in unscaled time (the host's simulated clock).
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitUntil = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0f) m_WaitUntil = Time.unscaledTime + waitTime;
                if (Time.unscaledTime < m_WaitUntil) return true;
                m_WaitUntil = -1f;
                return false;
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, Fixed, Other }

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal Wait m_Wait;
        internal int m_Frame;
        internal float m_Until;
        internal Coroutine m_Other;

        internal Coroutine() { }
    }

    /// The coroutine runner: steps each coroutine in the phase its last yield asked for.
    static class Coroutines
    {
        internal static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_Owner = owner, m_Routine = routine };
            c.m_Stack.Push(routine);
            s_All.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in s_All)
                if (c.m_Owner == (object)owner && c.m_Routine == routine) c.m_Done = true;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in s_All)
                if (c.m_Owner == (object)owner) c.m_Done = true;
        }

        /// Runs the coroutines waiting for this phase (Frame covers yield null, WaitForSeconds, Coroutine and nested waits).
        internal static void Run(Coroutine.Wait phase)
        {
            foreach (var c in s_All.ToArray())
            {
                if (c.m_Done) continue;
                if (c.m_Owner.m_Destroyed) { c.m_Done = true; continue; }
                bool due;
                switch (c.m_Wait)
                {
                    case Coroutine.Wait.Seconds: due = phase == Coroutine.Wait.Frame && c.m_Frame <= Time.s_FrameCount && Time.time >= c.m_Until; break;
                    case Coroutine.Wait.Other: due = phase == Coroutine.Wait.Frame && c.m_Frame <= Time.s_FrameCount && c.m_Other.m_Done; break;
                    default: due = phase == c.m_Wait && c.m_Frame <= Time.s_FrameCount; break;
                }
                if (due) Step(c);
            }
            s_All.RemoveAll(c => c.m_Done);
        }

        /// A coroutine that ends resumes at once those waiting on it (as Unity does).
        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            foreach (var w in s_All.ToArray())
                if (!w.m_Done && w.m_Wait == Coroutine.Wait.Other && w.m_Other == c) Step(w);
        }

        static void Step(Coroutine c)
        {
            while (true)
            {
                if (c.m_Done) return;
                if (c.m_Stack.Count == 0) { Finish(c); return; }
                var top = c.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { EngineHost.LogException(e); c.m_Done = true; return; }
                if (!more) { c.m_Stack.Pop(); continue; }
                var y = top is CustomYieldInstruction ? null : top.Current;
                int next = Time.s_FrameCount + 1;
                if (top is CustomYieldInstruction || y == null) { c.m_Wait = Coroutine.Wait.Frame; c.m_Frame = next; }
                else if (y is WaitForSeconds s) { c.m_Wait = Coroutine.Wait.Seconds; c.m_Frame = next; c.m_Until = Time.time + s.m_Seconds; }
                else if (y is WaitForEndOfFrame) { c.m_Wait = Coroutine.Wait.EndOfFrame; c.m_Frame = Time.s_InFrame && !Time.s_InEndOfFrame ? Time.s_FrameCount : next; }
                else if (y is WaitForFixedUpdate) { c.m_Wait = Coroutine.Wait.Fixed; c.m_Frame = 0; }
                else if (y is Coroutine other) { c.m_Wait = Coroutine.Wait.Other; c.m_Other = other; c.m_Frame = next; if (other.m_Done) continue; }
                else if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
                else { c.m_Wait = Coroutine.Wait.Frame; c.m_Frame = next; }
                return;
            }
        }
    }
}
