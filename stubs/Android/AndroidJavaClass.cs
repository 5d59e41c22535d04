// Stands in for Unity's AndroidJavaClass (UnityEngine.AndroidJavaClass): a handle on a class of
// the phone's Java side (PhoneStandIn), for its static fields and methods.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        /// <summary>Throws, as Java's ClassNotFoundException, for a class the phone does not have.</summary>
        public AndroidJavaClass(string className)
            : base(PhoneStandIn.CheckClass(className), (JavaPeer)null)
        {
        }
    }
}
