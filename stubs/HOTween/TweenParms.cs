// Stands in for HOTween's TweenParms (Holoville.HOTween.TweenParms): the chainable settings of a
// tween: the properties to tween (Prop), a delay, an ease and an OnComplete callback.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> m_Props = new List<KeyValuePair<string, object>>();
        internal float m_Delay;
        // The ease a tween has when none is set.
        internal EaseType m_Ease = EaseType.EaseOutQuad;
        internal TweenDelegate.TweenCallback m_OnComplete;

        /// <summary>
        /// Names a public property or field of the target (by its exact name, e.g. "localScale")
        /// and the value to tween it to (To) or from (From).
        /// </summary>
        public TweenParms Prop(string propName, object endVal)
        {
            m_Props.Add(new KeyValuePair<string, object>(propName, endVal));
            return this;
        }

        /// <summary>Seconds of scaled time before the tween starts moving.</summary>
        public TweenParms Delay(float delay)
        {
            m_Delay = delay;
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            m_Ease = easeType;
            return this;
        }

        /// <summary>Called once, after the last update has set the final values.</summary>
        public TweenParms OnComplete(TweenDelegate.TweenCallback function)
        {
            m_OnComplete = function;
            return this;
        }
    }
}
