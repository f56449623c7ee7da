/*
 * Builds a runtime implementation of interface T through DispatchProxy. Each call is looked up by
 * method name in a dictionary of handlers, so property getters are keyed as "get_X" and overloads
 * share one handler. Calls with no handler return the default of their return type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Rhino.Tests.Main
{
    public class Fake<T> : DispatchProxy where T : class
    {
        private Dictionary<string, Func<object[], object>> _members;

        public static T Create(Dictionary<string, Func<object[], object>> members)
        {
            T proxy = Create<T, Fake<T>>();
            ((Fake<T>)(object)proxy)._members = members;
            return proxy;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            if (_members.TryGetValue(targetMethod.Name, out var member))
            {
                return member(args);
            }

            var type = targetMethod.ReturnType;
            // Value types get a zeroed instance (0 for int, false for bool); void and reference
            // types get null.
            return type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
        }
    }
}
