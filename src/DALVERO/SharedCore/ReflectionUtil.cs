using System;

namespace DALVERO.SharedCore
{
    public static class ReflectionUtil
    {
        /// <summary>
        /// The type of that full name ("Namespace.Name", "Outer+Inner") in any loaded assembly, or null.
        /// </summary>
        public static Type GetType(string fullName)
        {
            if (string.IsNullOrEmpty(fullName))
                return null;
            var type = Type.GetType(fullName);
            if (type != null)
                return type;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(fullName);
                if (type != null)
                    return type;
            }
            return null;
        }

        /// <summary>
        /// The stack of the caller, for logs.
        /// </summary>
        public static string GetStackTrace()
        {
            return new System.Diagnostics.StackTrace(1, true).ToString();
        }
    }
}
