// Part of the engine stand-in: finds and calls a script's message methods by name, whatever their
// access, as Unity does (Awake, Start, Update, OnTriggerEnter, SendMessage targets...).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();

		// The most derived method of that name taking no argument or one (preferring one when an
		// argument is given).
		internal static MethodInfo Find(Type type, string name, bool withArgument)
		{
			var key = (type, name, withArgument);
			if (cache.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null && t != typeof(Behaviour); t = t.BaseType)
			{
				MethodInfo none = null, one = null;
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name != name) continue;
					int n = m.GetParameters().Length;
					if (n == 0) none = m;
					else if (n == 1) one = m;
				}
				found = withArgument ? one ?? none : none ?? one;
			}
			cache[key] = found;
			return found;
		}

		internal static bool Has(Component c, string name) { return Find(c.GetType(), name, false) != null; }

		// Calls it if it is there; an exception is logged, as Unity does, and the caller goes on.
		internal static bool Invoke(Component c, string name, object value)
		{
			return Invoke(c, name, value, out object _);
		}

		internal static bool Invoke(Component c, string name, object value, out object result)
		{
			result = null;
			MethodInfo m = Find(c.GetType(), name, value != null);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try
			{
				result = m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}
	}
}
