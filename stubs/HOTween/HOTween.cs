// Stands in for HOTween (Holoville.HOTween.HOTween), the tween engine the game's views use:
// HOTween.To / HOTween.From on a Transform's position, localPosition or localScale.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
    /// <summary>
    /// Starts tweens. They run for real on scaled time (Time.deltaTime), advanced each frame by a
    /// driver object that is made on first use ("HOTween", with a HOTweenDriver). A tween whose
    /// target has been destroyed is dropped without calling its OnComplete.
    /// </summary>
    public static class HOTween
    {
        private static HOTweenDriver s_Driver;

        /// <summary>
        /// Tweens each property named in parms from its value when the tween starts (after its
        /// delay) to the value given.
        /// </summary>
        public static Tweener To(object target, float duration, TweenParms parms)
        {
            return Add(new Tweener(target, duration, parms, false));
        }

        /// <summary>
        /// Sets each property named in parms to the value given at once, then tweens it back to the
        /// value it had before this call.
        /// </summary>
        public static Tweener From(object target, float duration, TweenParms parms)
        {
            return Add(new Tweener(target, duration, parms, true));
        }

        private static Tweener Add(Tweener tweener)
        {
            // Unity's == reports a destroyed driver (an emptied scene) as null; its tweens went
            // with it.
            if (s_Driver == null)
            {
                GameObject gObj = new GameObject("HOTween");
                s_Driver = gObj.AddComponent<HOTweenDriver>();
            }
            s_Driver.Add(tweener);
            return tweener;
        }
    }

    /// <summary>
    /// The hidden object's behaviour: advances every running tween by Time.deltaTime each frame.
    /// </summary>
    internal class HOTweenDriver : MonoBehaviour
    {
        private readonly List<Tweener> m_Tweeners = new List<Tweener>();

        internal void Add(Tweener tweener)
        {
            m_Tweeners.Add(tweener);
        }

        void Update()
        {
            float dt = Time.deltaTime;
            // A copy, as an OnComplete may start new tweens; those begin on the next frame.
            Tweener[] running = m_Tweeners.ToArray();
            foreach (Tweener tweener in running)
            {
                bool finished;
                try
                {
                    finished = tweener.Advance(dt);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("HOTween: " + e);
                    finished = true;
                }
                if (!finished)
                {
                    continue;
                }
                m_Tweeners.Remove(tweener);
                if (!tweener.IsTargetDestroyed())
                {
                    try
                    {
                        tweener.Complete();
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("HOTween OnComplete: " + e);
                    }
                }
            }
        }
    }
}
