// Stand-in for UnityEngine.Events: UnityEvent with the persistent listeners a prefab file sets.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    /// <summary>A listener set in the editor: a method by name on the target object, with its argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public object arg;
        public bool hasArg;

        /// <summary>Calls the method on the target GameObject or the first of its components that has it.</summary>
        internal void Invoke(object dynamicArg)
        {
            // A component target is widened to its GameObject, so the first match on the object or
            // any live component runs; Unity binds a persistent call to the target object itself.
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            string typeName = null;
            string name = method;
            int dot = name.LastIndexOf('.');
            if (dot > 0)
            {
                typeName = name.Substring(0, dot);
                name = name.Substring(dot + 1);
            }
            var candidates = new List<object>();
            if (typeName == null || typeName == "GameObject") candidates.Add(go);
            candidates.AddRange(go.m_Components.Where(c => !c.m_Destroyed && (typeName == null || c.GetType().Name == typeName)));
            foreach (var obj in candidates)
            {
                var m = obj.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                if (m == null) continue;
                var ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { Convert(hasArg ? arg : dynamicArg, ps[0].ParameterType) };
                try
                {
                    m.Invoke(obj, args);
                }
                catch (TargetInvocationException e)
                {
                    Engine.LogException(e.InnerException);
                }
                return;
            }
            Console.Error.WriteLine("Missing listener method " + method + " on " + go.name);
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            var go = value as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            if (type.IsEnum) return Enum.ToObject(type, System.Convert.ToInt32(value));
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField]
        internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal void InvokeAll(object arg)
        {
            foreach (var call in m_PersistentCalls.ToArray()) call.Invoke(arg);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>
        /// Only persistent calls run here; Unity's UnityEvent also runs listeners added at run time
        /// with AddListener, which this stub lacks.
        /// </summary>
        public void Invoke() { InvokeAll(null); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) { InvokeAll(arg0); }
    }
}
