// Unity stand-in: UnityEngine.Coroutine and the yield instructions (WaitForSeconds, WaitForFixedUpdate, WaitForEndOfFrame).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate
    {
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public sealed class Coroutine
    {
        internal enum Wait { NextFrame, Seconds, FixedUpdate, EndOfFrame, Child }

        internal readonly IEnumerator m_Routine;
        internal readonly MonoBehaviour m_Owner;
        internal readonly string m_Name;
        internal Wait m_Wait;
        internal double m_ResumeAt;
        internal int m_YieldFrame;
        internal bool m_Done;
        List<Coroutine> m_Waiters;

        internal Coroutine(IEnumerator routine, MonoBehaviour owner, string name)
        {
            m_Routine = routine;
            m_Owner = owner;
            m_Name = name;
        }

        // Runs the routine up to its next yield and notes what it waits for.
        internal void Advance()
        {
            while (true)
            {
                bool more;
                try
                {
                    more = m_Routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (m_Done)
                    return;
                if (!more)
                {
                    Finish();
                    return;
                }
                object y = m_Routine.Current;
                m_YieldFrame = PlayerLoop.FrameCount;
                if (y is WaitForSeconds w)
                {
                    m_Wait = Wait.Seconds;
                    m_ResumeAt = Time.s_Time + w.m_Seconds;
                    return;
                }
                if (y is WaitForFixedUpdate)
                {
                    m_Wait = Wait.FixedUpdate;
                    return;
                }
                if (y is WaitForEndOfFrame)
                {
                    m_Wait = Wait.EndOfFrame;
                    return;
                }
                Coroutine child = y as Coroutine;
                if (y is IEnumerator nested)
                    child = m_Owner.Begin(nested, null);
                // Any other yielded value, null included, waits one frame here, while Unity waits
                // for a yielded AsyncOperation to complete.
                if (child == null)
                {
                    m_Wait = Wait.NextFrame;
                    return;
                }
                if (!child.m_Done)
                {
                    m_Wait = Wait.Child;
                    (child.m_Waiters ?? (child.m_Waiters = new List<Coroutine>())).Add(this);
                    return;
                }
            }
        }

        void Finish()
        {
            Stop();
            if (m_Waiters == null)
                return;
            foreach (Coroutine w in m_Waiters)
            {
                if (!w.m_Done && w.m_Wait == Wait.Child)
                    w.Advance();
            }
        }

        internal void Stop()
        {
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
        }
    }
}
