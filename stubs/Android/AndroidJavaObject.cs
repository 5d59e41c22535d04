// Stands in for Unity's AndroidJavaObject (UnityEngine.AndroidJavaObject): a handle on an object of
// the phone's Java side. Here the Java side is PhoneStandIn: the class names the game uses resolve
// to its objects, and calls are dispatched to them by method name.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private readonly string m_ClassName;
        private readonly JavaPeer m_Peer;

        /// <summary>Makes a new object of the class (e.g. "android.content.Intent").</summary>
        public AndroidJavaObject(string className, params object[] args)
            : this(className, PhoneStandIn.NewObject(className, args ?? new object[0]))
        {
        }

        /// <summary>A handle on a phone-side object, or on a class when peer is null.</summary>
        internal AndroidJavaObject(string className, JavaPeer peer)
        {
            m_ClassName = className;
            m_Peer = peer;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return FromJava<ReturnType>(Invoke(methodName, args));
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return FromJava<ReturnType>(PhoneStandIn.CallStatic(m_ClassName, methodName, ToJava(args)));
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return FromJava<FieldType>(PhoneStandIn.GetStatic(m_ClassName, fieldName));
        }

        /// <summary>Releases the handle: the stand-in holds nothing to release.</summary>
        public void Dispose()
        {
        }

        private object Invoke(string methodName, object[] args)
        {
            if (m_Peer == null)
            {
                throw new InvalidOperationException("java.lang.NoSuchMethodError: " + methodName + " is not a static method of " + m_ClassName);
            }
            return m_Peer.Call(methodName, ToJava(args));
        }

        /// <summary>Handles passed as arguments go over as the phone-side objects they stand for.</summary>
        private static object[] ToJava(object[] args)
        {
            if (args == null)
            {
                return new object[0];
            }
            object[] plain = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                AndroidJavaObject handle = args[i] as AndroidJavaObject;
                plain[i] = handle != null ? handle.m_Peer : args[i];
            }
            return plain;
        }

        /// <summary>A phone-side object comes back as a new handle on it.</summary>
        private static T FromJava<T>(object value)
        {
            JavaPeer peer = value as JavaPeer;
            if (peer != null)
            {
                value = new AndroidJavaObject(peer.ClassName, peer);
            }
            if (value == null)
            {
                return default(T);
            }
            return (T)value;
        }
    }
}
