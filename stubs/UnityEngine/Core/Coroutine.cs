// Stand-in for Unity's Coroutine (UnityEngine): a running IEnumerator and what it waits for, headless.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> s_All = new List<Coroutine>();
        // Counts the end-of-frame phases, so that WaitForEndOfFrame never resumes in the phase it was yielded in.
        internal static int s_EndOfFrame;
        readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        // A yielded IEnumerator runs on top of its parent, which waits for it to end.
        readonly List<IEnumerator> m_Stack = new List<IEnumerator>();
        internal bool m_Done;
        // Coroutines that yielded this one: they resume as soon as it ends.
        List<Coroutine> m_Waiters;
        object m_Wait;
        int m_Since;
        float m_Until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Root = routine;
            m_Stack.Add(routine);
        }

        // Resumes if what it waits for has come: the end-of-frame phase, or else the phase after Update.
        internal void Poll(bool endOfFrame)
        {
            if (m_Done)
            {
                return;
            }
            bool ready = m_Wait is WaitForEndOfFrame
                ? endOfFrame && m_Since < s_EndOfFrame
                : !endOfFrame && m_Since < Time.frameCount && (m_Wait is WaitForSeconds ? Time.time >= m_Until
                    : m_Wait is Coroutine c ? c.m_Done
                    : !(m_Wait is AsyncOperation op) || op.isDone);
            if (ready)
            {
                Step();
            }
        }

        internal void Step()
        {
            while (!m_Done)
            {
                IEnumerator top = m_Stack[m_Stack.Count - 1];
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (m_Done)
                {
                    return;
                }
                if (!more)
                {
                    m_Stack.RemoveAt(m_Stack.Count - 1);
                    if (m_Stack.Count == 0)
                    {
                        Stop();
                        m_Waiters?.ForEach(w => { if (!w.m_Done && w.m_Wait == this) w.Step(); });
                    }
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    m_Stack.Add(nested);
                    continue;
                }
                m_Wait = top.Current;
                m_Since = m_Wait is WaitForEndOfFrame ? s_EndOfFrame : Time.frameCount;
                if (m_Wait is WaitForSeconds w)
                {
                    m_Until = Time.time + w.m_Seconds;
                }
                if (m_Wait is Coroutine c && !c.m_Done)
                {
                    (c.m_Waiters ??= new List<Coroutine>()).Add(this);
                }
                return;
            }
        }

        internal void Stop()
        {
            m_Done = true;
            m_Owner.m_Coroutines?.Remove(this);
        }
    }
}
