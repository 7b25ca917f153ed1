// Stand-in for the Unity engine's coroutines (UnityEngine.Coroutine and the yield instructions): run once a frame, stopped with their object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal double m_ResumeAt;
        internal int m_Frame;
        internal bool m_Done;
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static void Clear() { s_Running.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_MethodName = methodName, m_Frame = Time.frameCount };
            c.m_Stack.Push(routine);
            s_Running.Add(c);
            Run(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in s_Running.Where(c => ReferenceEquals(c.m_Owner, owner) && which(c)).ToList()) Finish(c);
        }

        internal static void Stop(GameObject go)
        {
            foreach (var c in s_Running.Where(c => ReferenceEquals(c.m_Owner.m_GameObject, go)).ToList()) Finish(c);
        }

        static void Finish(Coroutine c) { c.m_Done = true; s_Running.Remove(c); }

        // Resumes, once a frame, every coroutine whose wait is over (at the end of the frame: those waiting for it).
        internal static void Advance(bool endOfFrame)
        {
            foreach (var c in s_Running.ToList())
            {
                if (c.m_Done || (c.m_Wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (!endOfFrame && c.m_Frame == Time.frameCount) continue;
                if (Ready(c)) { c.m_Frame = Time.frameCount; Run(c); }
            }
        }

        static bool Ready(Coroutine c)
        {
            switch (c.m_Wait)
            {
                case WaitForSeconds _: return Time.Reached(c.m_ResumeAt);
                case Coroutine inner: return inner.m_Done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void Run(Coroutine c)
        {
            while (!c.m_Done)
            {
                if (c.m_Stack.Count == 0) { Finish(c); return; }
                var top = c.m_Stack.Peek();
                bool moved = false;
                // A step that throws is logged and ends the coroutine, as in Unity; this stub also
                // adds the exception to EngineHost.Exceptions.
                try { moved = top.MoveNext(); }
                catch (Exception e) { EngineHost.Exceptions.Add(e); Debug.LogException(e); Finish(c); return; }
                if (c.m_Done) return;
                if (!moved) { c.m_Stack.Pop(); continue; }
                var current = top.Current;
                if (current is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
                c.m_Wait = current;
                if (current is WaitForSeconds w) c.m_ResumeAt = Time.s_Time + w.m_Seconds;
                return;
            }
        }
    }
}
