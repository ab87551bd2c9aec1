// Stand-in for the Unity engine's AndroidJavaObject and AndroidJavaClass: calls into Java on Android. There is no
// Java VM here, so a call reaches no Java object: it answers default values (null, 0, false), and a call whose
// result is a Java object answers an AndroidJavaObject that stands for no object, whose own calls answer the same.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return NoAnswer<ReturnType>();
        }

        internal static ReturnType NoAnswer<ReturnType>()
        {
            if (typeof(ReturnType) == typeof(AndroidJavaObject))
                return (ReturnType)(object)new AndroidJavaObject();
            return default(ReturnType);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return NoAnswer<ReturnType>();
        }
    }
}
