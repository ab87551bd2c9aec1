// The engine stand-in's message dispatch, not a Unity API: finds a script's message method (public or private, in
// its class or a base class) by name and calls it, as Unity does for Awake, Update, SendMessage and the rest. A
// message that returns IEnumerator runs as a coroutine; an exception it throws is logged and the caller goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                   BindingFlags.DeclaredOnly;

        static readonly Dictionary<Tuple<Type, string>, MethodInfo[]> cache =
            new Dictionary<Tuple<Type, string>, MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            var key = Tuple.Create(type, name);
            MethodInfo[] methods;
            if (!cache.TryGetValue(key, out methods))
            {
                var found = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                    found.AddRange(t.GetMethods(Flags).Where(m => m.Name == name && !m.IsGenericMethodDefinition &&
                                                                  m.GetParameters().Length <= 1));
                cache[key] = methods = found.ToArray();
            }
            return methods;
        }

        /// <summary>Calls the method that fits the value (or takes no argument); true when there was one.</summary>
        internal static bool Send(Object target, string name, object value = null)
        {
            var methods = Find(target.GetType(), name);
            var method = methods.FirstOrDefault(m => m.GetParameters().Length == 1 && Fits(m.GetParameters()[0], value))
                         ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
            if (method == null)
                return false;
            try
            {
                var args = method.GetParameters().Length == 1 ? new[] { value } : null;
                var result = method.Invoke(target, args);
                if (result is IEnumerator && target is MonoBehaviour)
                    ((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        static bool Fits(ParameterInfo parameter, object value)
        {
            var type = parameter.ParameterType;
            return value == null ? !type.IsValueType || Nullable.GetUnderlyingType(type) != null
                                 : type.IsInstanceOfType(value);
        }
    }
}
