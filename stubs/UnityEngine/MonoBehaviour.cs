// Stand-in for UnityEngine.MonoBehaviour: messages, coroutines and Invoke, run by Engine's loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_EnableSent;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal readonly List<Engine.InvokeCall> m_Invokes = new List<Engine.InvokeCall>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            Engine.s_Coroutines.Add(co);
            co.Step();
            return co;
        }

        /// <summary>
        /// Unity also offers StopCoroutine to end a single routine; this stub can only stop them
        /// all at once.
        /// </summary>
        public void StopAllCoroutines()
        {
            foreach (var co in m_Coroutines) co.m_Done = true;
            m_Coroutines.Clear();
        }

        /// <summary>Calls the named method after a delay in scaled time.</summary>
        public void Invoke(string methodName, float time)
        {
            m_Invokes.Add(new Engine.InvokeCall(methodName, Time.time + time));
        }

        public void CancelInvoke(string methodName) { m_Invokes.RemoveAll(i => i.Method == methodName); }
    }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    /// <summary>A running coroutine: an IEnumerator stepped by the loop at what it yields.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal bool m_Done;
        internal float m_WakeTime = -1;
        internal bool m_WaitEndOfFrame;
        internal Coroutine m_WaitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }

        internal bool Waiting
        {
            get
            {
                if (m_WaitFor != null && !m_WaitFor.m_Done) return true;
                if (m_WakeTime >= 0 && Time.time < m_WakeTime) return true;
                return false;
            }
        }

        /// <summary>Runs the routine up to its next yield, and records what it waits for.</summary>
        internal void Step()
        {
            if (m_Done) return;
            m_WaitFor = null;
            m_WakeTime = -1;
            m_WaitEndOfFrame = false;
            bool more;
            try
            {
                more = m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Engine.LogException(e);
                more = false;
            }
            if (!more)
            {
                m_Done = true;
                return;
            }
            var y = m_Routine.Current;
            if (y is WaitForSeconds) m_WakeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
            else if (y is WaitForEndOfFrame) m_WaitEndOfFrame = true;
            else if (y is Coroutine) m_WaitFor = (Coroutine)y;
            else if (y is IEnumerator) m_WaitFor = m_Owner.StartCoroutine((IEnumerator)y);
            else if (y is AsyncOperation) m_WaitFor = m_Owner.StartCoroutine(((AsyncOperation)y).Wait());
        }
    }
}
