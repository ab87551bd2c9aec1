// Stand-in for the Unity engine's AndroidJavaObject and AndroidJavaClass: calls into Java on Android. There is no
// Java VM here. One Java class is known, java.util.Locale: its default locale is the device's language and country,
// which the host sets (Engine.SetDeviceLocale); until it does, the device reports no locale. Any other call reaches no
// Java object: it answers default values (null, 0, false), and a call whose result is a Java object answers an
// AndroidJavaObject that stands for no object, whose own calls answer the same.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>What the Java object this stands for answers, by method name; empty for no object.</summary>
        readonly Dictionary<string, object> answers = new Dictionary<string, object>();

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            object answer;
            if (answers.TryGetValue(methodName, out answer))
                return (ReturnType)answer;
            return NoAnswer<ReturnType>();
        }

        internal static ReturnType NoAnswer<ReturnType>()
        {
            if (typeof(ReturnType) == typeof(AndroidJavaObject))
                return (ReturnType)(object)new AndroidJavaObject();
            return default(ReturnType);
        }

        /// <summary>The device's java.util.Locale default: language and country as Java reports them, or null.</summary>
        internal static string[] deviceLocale;

        internal static AndroidJavaObject DeviceLocale()
        {
            var locale = new AndroidJavaObject();
            locale.answers["getLanguage"] = deviceLocale[0];
            locale.answers["getCountry"] = deviceLocale[1];
            return locale;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className.Replace('/', '.');
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            if (className == "java.util.Locale" && methodName == "getDefault" && deviceLocale != null
                && typeof(ReturnType) == typeof(AndroidJavaObject))
                return (ReturnType)(object)DeviceLocale();
            return NoAnswer<ReturnType>();
        }
    }
}
