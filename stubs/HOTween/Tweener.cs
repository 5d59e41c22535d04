// Stands in for HOTween's Tweener (Holoville.HOTween.Tweener): one running tween, as returned by
// HOTween.To / From. The game never reads it, so it has no public members.
using System;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
    public class Tweener
    {
        private readonly object m_Target;
        private readonly float m_Duration;
        private readonly TweenParms m_Parms;
        private readonly bool m_IsFrom;
        private readonly Prop[] m_Props;
        private float m_Elapsed;
        private bool m_Started;

        /// <summary>One tweened member of the target, with the values it runs between.</summary>
        private class Prop
        {
            public PropertyInfo Property;
            public FieldInfo Field;
            public Vector3 Given;
            public Vector3 Start;
            public Vector3 End;
        }

        internal Tweener(object target, float duration, TweenParms parms, bool isFrom)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            m_Target = target;
            m_Duration = duration;
            m_Parms = parms;
            m_IsFrom = isFrom;
            m_Props = new Prop[parms.m_Props.Count];
            for (int i = 0; i < m_Props.Length; i++)
            {
                m_Props[i] = Resolve(target, parms.m_Props[i].Key, parms.m_Props[i].Value);
            }
            if (m_IsFrom)
            {
                // From: the given value shows at once; the value before the call is where it ends.
                foreach (Prop prop in m_Props)
                {
                    prop.Start = prop.Given;
                    prop.End = Get(prop);
                    Set(prop, prop.Start);
                }
                m_Started = true;
            }
        }

        private static Prop Resolve(object target, string name, object value)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
            Prop prop = new Prop();
            prop.Property = target.GetType().GetProperty(name, flags);
            Type type = null;
            if (prop.Property != null && prop.Property.CanRead && prop.Property.CanWrite)
            {
                type = prop.Property.PropertyType;
            }
            else
            {
                prop.Property = null;
                prop.Field = target.GetType().GetField(name, flags);
                if (prop.Field != null)
                {
                    type = prop.Field.FieldType;
                }
            }
            if (type == null)
            {
                throw new ArgumentException("HOTween: " + target.GetType().Name + " has no settable property or field '" + name + "'");
            }
            if (type != typeof(Vector3) || !(value is Vector3))
            {
                throw new NotSupportedException("HOTween stand-in: only Vector3 properties are tweened ('" + name + "')");
            }
            prop.Given = (Vector3)value;
            return prop;
        }

        private Vector3 Get(Prop prop)
        {
            return (Vector3)(prop.Property != null ? prop.Property.GetValue(m_Target) : prop.Field.GetValue(m_Target));
        }

        private void Set(Prop prop, Vector3 value)
        {
            if (prop.Property != null)
            {
                prop.Property.SetValue(m_Target, value);
            }
            else
            {
                prop.Field.SetValue(m_Target, value);
            }
        }

        /// <summary>
        /// A Unity object that has been destroyed (Unity's == reports it as null).
        /// </summary>
        internal bool IsTargetDestroyed()
        {
            UnityEngine.Object unityObject = m_Target as UnityEngine.Object;
            return !ReferenceEquals(unityObject, null) && unityObject == null;
        }

        /// <summary>
        /// Moves the tween on by dt seconds; true when it has ended (reached its end values, or its
        /// target was destroyed).
        /// </summary>
        internal bool Advance(float dt)
        {
            if (IsTargetDestroyed())
            {
                return true;
            }
            m_Elapsed += dt;
            float run = m_Elapsed - m_Parms.m_Delay;
            if (run < 0f)
            {
                return false;
            }
            if (!m_Started)
            {
                // To: starts from the values the target has when the delay is over.
                foreach (Prop prop in m_Props)
                {
                    prop.Start = Get(prop);
                    prop.End = prop.Given;
                }
                m_Started = true;
            }
            bool finished = m_Duration <= 0f || run >= m_Duration;
            foreach (Prop prop in m_Props)
            {
                if (finished)
                {
                    Set(prop, prop.End);
                }
                else
                {
                    float f = Ease(m_Parms.m_Ease, run / m_Duration);
                    Set(prop, prop.Start + (prop.End - prop.Start) * f);
                }
            }
            return finished;
        }

        internal void Complete()
        {
            if (m_Parms.m_OnComplete != null)
            {
                m_Parms.m_OnComplete();
            }
        }

        /// <summary>The eased factor for t in 0..1 (0 at the start, 1 at the end).</summary>
        private static float Ease(EaseType ease, float t)
        {
            switch (ease)
            {
                case EaseType.EaseInBack:
                    // The usual overshoot of a "back" ease, about 10% below the start.
                    const float s = 1.70158f;
                    return t * t * ((s + 1f) * t - s);
                case EaseType.EaseOutQuad:
                default:
                    return t * (2f - t);
            }
        }
    }
}
