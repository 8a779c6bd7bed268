// Stand-in for the Unity engine's message dispatch: calls methods by name, private ones included.
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private static readonly ConcurrentDictionary<(Type, string), MethodInfo[]> s_cache = new ConcurrentDictionary<(Type, string), MethodInfo[]>();

        private static MethodInfo[] Find(Type type, string name)
        {
            return s_cache.GetOrAdd((type, name), key =>
            {
                for (Type t = key.Item1; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo[] methods = Array.FindAll(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                        m => m.Name == key.Item2 && m.GetParameters().Length <= 1 && !m.IsGenericMethod);
                    if (methods.Length > 0) return methods;
                }
                return new MethodInfo[0];
            });
        }

        /// <summary>Calls the named method; a one-parameter method gets the value. False when there is none.</summary>
        public static bool Send(MonoBehaviour target, string name, object value, bool passValue)
        {
            MethodInfo[] methods = Find(target.GetType(), name);
            if (methods.Length == 0) return false;
            Invoke(target, Pick(methods, value, passValue), value);
            return true;
        }

        public static object Call(MonoBehaviour target, string name, object value)
        {
            MethodInfo[] methods = Find(target.GetType(), name);
            if (methods.Length == 0) { Debug.LogError("Coroutine '" + name + "' couldn't be started!"); return null; }
            return Invoke(target, Pick(methods, value, value != null), value);
        }

        private static MethodInfo Pick(MethodInfo[] methods, object value, bool passValue)
        {
            if (passValue)
                foreach (MethodInfo m in methods)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
                }
            foreach (MethodInfo m in methods) if (m.GetParameters().Length == 0) return m;
            return methods[0];
        }

        private static object Invoke(MonoBehaviour target, MethodInfo method, object value)
        {
            ParameterInfo[] ps = method.GetParameters();
            // A value the parameter cannot take leaves an optional parameter at its default.
            if (ps.Length == 1 && ps[0].IsOptional && (value == null ? ps[0].ParameterType.IsValueType : !ps[0].ParameterType.IsInstanceOfType(value)))
                value = ps[0].DefaultValue;
            try
            {
                return method.Invoke(target, ps.Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, a script's exception is logged and the other scripts run on.
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }
}
