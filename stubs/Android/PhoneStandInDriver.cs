// Part of the phone stand-in (PhoneStandIn): the hidden object ("PhoneStandIn") that delivers the
// plugin's answers on a frame after the call, as UnitySendMessage does. Pending answers live with
// the scene: an emptied scene (a new start of the game) drops them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal class PhoneStandInDriver : MonoBehaviour
    {
        private static PhoneStandInDriver s_Driver;

        private struct PendingAnswer
        {
            public int Frame;
            public Action Answer;
        }

        private readonly List<PendingAnswer> m_Pending = new List<PendingAnswer>();

        internal static void Post(Action answer)
        {
            // Unity's == reports a destroyed driver as null.
            if (s_Driver == null)
            {
                GameObject gObj = new GameObject("PhoneStandIn");
                s_Driver = gObj.AddComponent<PhoneStandInDriver>();
            }
            PendingAnswer pending = new PendingAnswer();
            pending.Frame = Time.frameCount;
            pending.Answer = answer;
            s_Driver.m_Pending.Add(pending);
        }

        internal static void DropPending()
        {
            if (s_Driver != null)
            {
                s_Driver.m_Pending.Clear();
            }
        }

        void Update()
        {
            if (m_Pending.Count == 0)
            {
                return;
            }
            // Only answers posted on an earlier frame; those posted while these run wait too.
            int frame = Time.frameCount;
            List<Action> due = new List<Action>();
            for (int i = 0; i < m_Pending.Count; i++)
            {
                if (m_Pending[i].Frame < frame)
                {
                    due.Add(m_Pending[i].Answer);
                    m_Pending.RemoveAt(i);
                    i--;
                }
            }
            foreach (Action answer in due)
            {
                try
                {
                    answer();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("PhoneStandIn: " + e);
                }
            }
        }
    }
}
