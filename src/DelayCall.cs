/*
 * Runs callbacks after a delay measured in scaled game time. Add queues an entry with zero elapsed
 * time. Each Update adds Time.deltaTime to every pending entry and moves any whose elapsed time
 * has reached its delay onto a second list. LateUpdate of the same frame invokes those entries and
 * drops them from the pending list, and Clear discards everything still waiting.
 */
using UnityEngine;

using System.Collections.Generic;
using System;

public class DelayCall : Singleton<DelayCall>
{
    public class CallEntity
    {
        public Action m_Method;
        public string m_Owner;
        public float m_Delay;
        public float m_WaitTime;

        public bool m_IsExec = false;

        /// <summary>
        /// Turns true once elapsed time reaches the delay: with a delay of 0.5 at about 0.0167 s
        /// per frame it fires around the 30th Update, and a delay of 0 or less fires on the first
        /// Update.
        /// </summary>
        public bool ShouldExec
        {
            get { return (m_WaitTime >= m_Delay); }
        }

        /// <summary>
        /// An exception from the callback is logged with the owner string and swallowed, which
        /// leaves m_IsExec false.
        /// </summary>
        public void Exec()
        {
            try
            {
                m_Method.Invoke();
                m_IsExec = true;
            }
            catch (Exception e)
            {
                Debug.LogError("Execute delay call at " + m_Owner + " Exception.");
                Debug.LogException(e);
            }
        }
    }

    List<CallEntity> m_CallStack = new List<CallEntity>();
    List<CallEntity> m_DeathStack = new List<CallEntity>();

    public void Add(string owner, Action method, float time)
    {
        CallEntity v = new CallEntity();
        v.m_Owner = owner;
        v.m_Method = method;
        v.m_Delay = time;
        v.m_WaitTime = 0;
        m_CallStack.Add(v);
    }

    private void Update()
    {
        if (m_CallStack.Count > 0)
        {
            foreach (CallEntity v in m_CallStack)
            {
                if (v.m_IsExec) continue;

                v.m_WaitTime += UnityEngine.Time.deltaTime;
                if (v.ShouldExec)
                {
                    m_DeathStack.Add(v);
                }
            }
        }
    }

    void LateUpdate()
    {
        if (m_DeathStack.Count > 0)
        {
            // Entries are removed here even when Exec threw, so a failed callback is not retried.
            foreach (CallEntity v in m_DeathStack)
            {
                v.Exec();
                m_CallStack.Remove(v);
            }
            m_DeathStack.Clear();
        }
    }

    public void Clear()
    {
        m_CallStack.Clear();
        m_DeathStack.Clear();
    }
}
